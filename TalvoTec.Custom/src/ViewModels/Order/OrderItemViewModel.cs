/*
 * Wraps one order item for an animatable list row. It copies the item's id, name, time and status,
 * picks a text colour from the status, and offers an Animate command. Running the command sets
 * StartAnimation to true and then false, raising PropertyChanged twice so a bound view sees a
 * short pulse.
 */
using ModelsSharedProject.DataModels.Custom.Interfaces;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Order;
using ModelsSharedProject.DataModels.Custom.Concrete.eCommerce;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace TalvoTec.Custom.ViewModels.Order
{
    public class OrderItemViewModel : OrderItemDTO, INotifyPropertyChanged, IAnimatableModel
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public Color TextColor { get; set; }
        public ICommand Animate { get; set; }

        private bool _StartAnimation;
        public bool StartAnimation
        {
            get { return _StartAnimation; }
            set
            {
                _StartAnimation = value;
                OnPropertyChanged();
            }
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Only these four fields are copied from the given item; the other inherited members keep
        /// their default values. TextColor is set once here and does not notify, so a later change
        /// to Status does not recolour the row.
        /// </summary>
        public OrderItemViewModel(OrderItemDTO la)
        {
            ModelId = la.ModelId;
            Name = la.Name;
            DateTime = la.DateTime;
            Status = la.Status;

            TextColor = OrderStatusToColor(Status);
            // The second delegate always returns true, so the command can always run.
            Animate = new Command(() =>
            {
                StartAnimation = true;
                StartAnimation = false;
            }, () => true);
        }



        /// <summary>
        /// Status strings are compared in this order and the first match wins. Blocked and
        /// Cancelled both give red, and a null or unknown status gives black.
        /// </summary>
        public static Color OrderStatusToColor(string status)
        {
            if (status == OrderStatus.Queued)
            {
                return Colors.Orange;
            }

            if (status == OrderStatus.Processing)
            {
                return Colors.Purple;
            }

            if (status == OrderStatus.Blocked)
            {
                return Colors.Red;
            }

            if (status == OrderStatus.Processing)
            {
                return Colors.Blue;
            }

            if (status == OrderStatus.Complete)
            {
                return Colors.DarkGreen;
            }

            if (status == OrderStatus.Cancelled)
            {
                return Colors.Red;
            }

            if (status == OrderStatus.InTransit)
            {
                return Colors.LightGreen;
            }

            if (status == OrderStatus.Procured)
            {
                return Colors.GreenYellow;
            }

            return Colors.Black;
        }

    }
}
