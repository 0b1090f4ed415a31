/*
 * Builds a results header row with a name column, up to three optional term columns, an overall
 * column and a rank column. The constructor records which term columns are enabled, binds the view
 * to itself and then chooses one font size for every column from those flags.
 * GetHtmlHeadersForDisplay reads the current label texts back in column order and skips any term
 * that is disabled, so the list always matches the enabled flags.
 */
#nullable disable
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ModelsSharedProject.DataModels.Interfaces;
using Microsoft.Maui.Controls;
using System.Runtime.CompilerServices;
using UtilitiesNET;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews
{
    public partial class ClassFinalResultHeaderView : ContentView, IHtmlHeaderDisplayEntity
    {
        /// <summary>
        /// Backing fields for the three term flags. The flags are set in the constructor and decide
        /// both the font size and which term labels are returned as headers.
        /// </summary>
        private bool _IsTerm1Result;

        private bool _IsTerm2Result;

        private bool _IsTerm3Result;

        private double _Term1FontSize;

        private double _Term2FontSize;

        private double _Term3FontSize;

        private double _OverallFontSize;

        private double _RankFontSize;

        private double _NameFontSize;

        /// <summary>
        /// Each setter stores the value and raises a property change, so controls bound to this
        /// view see the update. Setting a flag after construction does not re-run SetFontSizes.
        /// </summary>
        public bool IsTerm1Result
        {
            get
            {
                return this._IsTerm1Result;
            }
            set
            {
                this._IsTerm1Result = value;
                this.OnPropertyChanged("IsTerm1Result");
            }
        }

        public bool IsTerm2Result
        {
            get
            {
                return this._IsTerm2Result;
            }
            set
            {
                this._IsTerm2Result = value;
                this.OnPropertyChanged("IsTerm2Result");
            }
        }

        public bool IsTerm3Result
        {
            get
            {
                return this._IsTerm3Result;
            }
            set
            {
                this._IsTerm3Result = value;
                this.OnPropertyChanged("IsTerm3Result");
            }
        }

        /// <summary>
        /// The six font-size properties are assigned only by SetFontSizes, and all six always
        /// receive the same value.
        /// </summary>
        public double Term1FontSize
        {
            get
            {
                return this._Term1FontSize;
            }
            set
            {
                this._Term1FontSize = value;
                this.OnPropertyChanged("Term1FontSize");
            }
        }

        public double Term2FontSize
        {
            get
            {
                return this._Term2FontSize;
            }
            set
            {
                this._Term2FontSize = value;
                this.OnPropertyChanged("Term2FontSize");
            }
        }

        public double Term3FontSize
        {
            get
            {
                return this._Term3FontSize;
            }
            set
            {
                this._Term3FontSize = value;
                this.OnPropertyChanged("Term3FontSize");
            }
        }

        public double OverallFontSize
        {
            get
            {
                return this._OverallFontSize;
            }
            set
            {
                this._OverallFontSize = value;
                this.OnPropertyChanged("OverallFontSize");
            }
        }

        public double RankFontSize
        {
            get
            {
                return this._RankFontSize;
            }
            set
            {
                this._RankFontSize = value;
                this.OnPropertyChanged("RankFontSize");
            }
        }

        public double NameFontSize
        {
            get
            {
                return this._NameFontSize;
            }
            set
            {
                this._NameFontSize = value;
                this.OnPropertyChanged("NameFontSize");
            }
        }

        /// <summary>
        /// InitializeComponent runs first so the named labels exist. SetFontSizes reads the three
        /// flags, so it must run after they are assigned. It also runs after BindingContext is set,
        /// so its property-change notifications reach the bound controls.
        /// </summary>
        public ClassFinalResultHeaderView(bool term1Result, bool term2Result, bool term3Result)
        {
            this.InitializeComponent();
            this.IsTerm1Result = term1Result;
            this.IsTerm2Result = term2Result;
            this.IsTerm3Result = term3Result;
            this.BindingContext = this;
            this.SetFontSizes();
        }

        /// <summary>
        /// The smaller "Micro" size is used only when all three term columns are shown, which is
        /// the widest layout with six columns. Any other combination uses "Small". For example,
        /// (true, false, true) gives "Small" for every column, and (true, true, true) gives
        /// "Micro".
        /// </summary>
        private void SetFontSizes()
        {
            if (this.IsTerm1Result && this.IsTerm2Result && this.IsTerm3Result)
            {
                this.NameFontSize = StaticReferences.FontSizeFromDescription("Micro");
                this.Term1FontSize = StaticReferences.FontSizeFromDescription("Micro");
                this.Term2FontSize = StaticReferences.FontSizeFromDescription("Micro");
                this.Term3FontSize = StaticReferences.FontSizeFromDescription("Micro");
                this.OverallFontSize = StaticReferences.FontSizeFromDescription("Micro");
                this.RankFontSize = StaticReferences.FontSizeFromDescription("Micro");
                return;
            }
            this.NameFontSize = StaticReferences.FontSizeFromDescription("Small");
            this.Term1FontSize = StaticReferences.FontSizeFromDescription("Small");
            this.Term2FontSize = StaticReferences.FontSizeFromDescription("Small");
            this.Term3FontSize = StaticReferences.FontSizeFromDescription("Small");
            this.OverallFontSize = StaticReferences.FontSizeFromDescription("Small");
            this.RankFontSize = StaticReferences.FontSizeFromDescription("Small");
        }

        /// <summary>
        /// Retrieves the HTML header content as a list of strings.
        /// </summary>
        public List<string> GetHtmlHeadersForDisplay()
        {
            // The name header always comes first. After it come the enabled term headers in order
            // 1 to 3, then overall and rank. For example, flags (true, false, true) give five
            // entries [name, term 1, term 3, overall, rank]. With all flags false, the list has
            // three entries. Label texts are read when the method is called, so it returns their
            // current values.
            List<string> result = new List<string>
            {
                this.NameLabel.Text
            };
            if (this.IsTerm1Result)
            {
                result.Add(this.Term1Label.Text);
            }
            if (this.IsTerm2Result)
            {
                result.Add(this.Term2Label.Text);
            }
            if (this.IsTerm3Result)
            {
                result.Add(this.Term3Label.Text);
            }
            result.Add(this.OverallLabel.Text);
            result.Add(this.RankLabel.Text);
            return result;
        }

        public void UpdateHeaderLabels(string label1 = null, string label2 = null)
        {
        }

    }
}
