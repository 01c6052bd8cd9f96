/*
 * A plain record of one participant's claim for one work item, with no change notification. Every
 * text value starts empty rather than null; IsClaim is text, while IsRepresent is an int that
 * starts at 0.
 */
namespace RenviNia.ViewModel
{
    /// <summary>
    /// 领物状态（号码布及工作项）
    /// </summary>
    public class VM_ClaimEnroll
    {
        public string Name { get; set; } = "";
        public string ItemName { get; set; } = "";
        public string MarkNo { get; set; } = "";
        public string EnrollId { get; set; } = "";
        public string WorkName { get; set; } = "";
        public string WorkId { get; set; } = "";
        public string IsClaim { get; set; } = "";
        public string ClaimTime { get; set; } = "";
        public string OperatorName { get; set; } = "";
        public string OperatorChannel { get; set; } = "";
        public string OperatorRemark { get; set; } = "";
        public int IsRepresent { get; set; }
        public string RemarkRepresent { get; set; } = "";
    }
}
