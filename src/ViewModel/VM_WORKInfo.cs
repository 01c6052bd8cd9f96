/*
 * Holds a work item's id, name and WorkChannelStr text, plus WorkChannelList, which
 * VM_InfoSetting.WORKSelectionChanged offers as the channel choices.
 */
using System.Collections.Generic;

namespace RenviNia.ViewModel
{
    /// <summary>
    /// 工作项信息
    /// </summary>
    public class VM_WORKInfo
    {
        public string WorkId { get; set; } = "";
        public string WorkName { get; set; } = "";
        public string WorkChannelStr { get; set; } = "";
        public List<VM_WORKChannelInfo> WorkChannelList { get; set; } = new List<VM_WORKChannelInfo>();
    }
}
