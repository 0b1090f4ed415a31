/*
 * A grade Picker over a GradeSelectionDTO that writes the selected grade's id and name back into
 * the DTO. When it is paired with a CustomSubjectsPicker, it re-initializes that picker with the
 * selected grade's subject ids. Initialize must run before use.
 */
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
namespace TalvoTec.Custom.AccountTemplates.Views.Common
{

	public class CustomGradesPicker : Picker
	{
		GradeSelectionDTO GradeSelectionDTO;

		CustomSubjectsPicker ComplimentarySubjectPicker;

        public List<int> GradeSubjectIds
        {
			get
			{
				return (this.SelectedItem as GradeDTO)!.SubjectIds;
			}
        }
		/// <summary>
		/// The subject picker is attached only when both it and its DTO are supplied; otherwise
		/// grade changes update only the grade DTO.
		/// </summary>
		public void Initialize(GradeSelectionDTO gradeSelectionDTO, SubjectSelectionDTO subjectSelectionDTO = null, CustomSubjectsPicker subjectPicker = null)
		{
			if(subjectPicker!=null && subjectSelectionDTO != null)
            {
				this.ComplimentarySubjectPicker = subjectPicker;

				this.ComplimentarySubjectPicker.Initialize(subjectSelectionDTO);
			}

			GradeSelectionDTO = gradeSelectionDTO;

			// Subscribing before setting ItemsSource and SelectedIndex lets the initial selection
			// also write back and feed the subject picker.
			SelectedIndexChanged += CustomGradesPicker_SelectedIndexChanged;

			ItemsSource = GradeSelectionDTO.Grades;

			SelectedIndex = GetInitialGradeId();
		}

		private void CustomGradesPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
			if(SelectedItem == null)
                return;

			UpdateCurrentGradeId();
			this.ComplimentarySubjectPicker?.Initialize(this.GradeSubjectIds);

		}

		/// <summary>
		/// Returns the index of the grade whose ModelId equals CurrentGradeId, e.g. ids [4, 7, 9]
		/// with current 7 give 1; a null id or no match gives 0.
		/// </summary>
		int GetInitialGradeId()
		{
			if (!(GradeSelectionDTO.CurrentGradeId is { } id)) return 0;
			var list = ItemsSource.Cast<GradeDTO>().Select(g => g.ModelId).ToList();
			if (!(GradeSelectionDTO.CurrentGradeId is { } id2)) return 0;
			var idx = list.IndexOf(id2);
			return idx < 0 ? 0 : idx;
		}

		void UpdateCurrentGradeId()
		{
			var item = SelectedItem as GradeDTO;
			GradeSelectionDTO.CurrentGradeId = item!.ModelId;
			GradeSelectionDTO.CurrentGradeName = item.Name;
		}
	}
}
