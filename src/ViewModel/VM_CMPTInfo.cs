/*
 * Holds one competition's id, name, and begin and end times as strings that start empty;
 * IsOpenESign starts false.
 */
namespace RenviNia.ViewModel
{
    /// <summary>
    /// 赛事信息
    /// </summary>
    public class VM_CMPTInfo
    {
        public string CmptId { get; set; } = "";
        public string CmptName { get; set; } = "";
        public string CmptBeginTime { get; set; } = "";
        public string CmptEndTime { get; set; } = "";
        public bool IsOpenESign { get; set; }
    }
}
