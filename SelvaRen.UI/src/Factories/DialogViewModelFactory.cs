using SelvaRen.Rules.Configuration;
using SelvaRen.Rules.Factories;
using SelvaRen.Shared.Models;
using SelvaRen.UI.ViewModels.Dialogs;

namespace SelvaRen.UI.Factories
{
    /// <summary>
    /// Factory implementation for creating dialog ViewModels.
    /// </summary>
    public class DialogViewModelFactory : IDialogViewModelFactory
    {
        private readonly IRuleFactory _ruleFactory;

        /// <summary>
        /// Initializes a new instance of the DialogViewModelFactory class.
        /// </summary>
        /// <param name="ruleFactory">Factory for creating rule instances.</param>
        public DialogViewModelFactory(IRuleFactory ruleFactory)
        {
            _ruleFactory = ruleFactory;
        }

        #region ViewModel Creation

        /// <summary>
        /// Creates a new instance of the AddEditRuleDialogViewModel.
        /// </summary>
        /// <returns>A new AddEditRuleDialogViewModel instance.</returns>
        public IAddEditRuleDialogViewModel CreateAddEditRuleDialogViewModel()
        {
            return new AddEditRuleDialogViewModel(_ruleFactory);
        }

        /// <summary>
        /// Creates a new instance of the AddEditRuleSetDialogViewModel.
        /// </summary>
        /// <returns>A new AddEditRuleSetDialogViewModel instance.</returns>
        public IAddEditRuleSetDialogViewModel CreateAddEditRuleSetDialogViewModel()
        {
            return new AddEditRuleSetDialogViewModel();
        }

        /// <summary>
        /// The nested initializer sets the properties on the NewRuleSet the view model already
        /// created, instead of replacing it.
        /// </summary>
        public IAddEditRuleSetDialogViewModel CreateAddEditRuleSetDialogViewModelFromExisting(RuleSetConfiguration existingRuleSet)
        {
            return new AddEditRuleSetDialogViewModel
            {
                NewRuleSet = {
					Name = existingRuleSet.Name,
					Description = existingRuleSet.Description,
					Rules = [.. existingRuleSet.Rules],
					Source = existingRuleSet.Source,
					CloudId = existingRuleSet.CloudId,
				}
            };
        }

		public IConsolidatedReportDialogViewModel CreateConsolidatedReportDialogViewModel(ProcessingReport report) 
			=> new ConsolidatedReportDialogViewModel(report);

		public IReportDialogViewModel CreateReportDialogViewModel(ProcessingReport report) 
			=> new ReportDialogViewModel(report);


		#endregion
	}
}
