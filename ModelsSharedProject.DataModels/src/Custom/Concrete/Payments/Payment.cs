/*
 * Records a payment with an optional provider, the Identifier and Psid strings, and an optional
 * link to a learning scholar.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels.ReinforcementLearning;

namespace ModelsSharedProject.DataModels.Custom.Concrete.Payments
{
    public class Payment : DataBaseModel
    {
        public PaymentProviders? PaymentProvider { get; set; }
        public string Identifier { get; set; }
        public string Psid { get; set; }
        public int? LearningScholarId { get; set; }
        public virtual LearningScholar LearningScholar { get; set; }
    }
}
