/*
 * Holds a channel's id and name; CompareTo looks only at WorkChannelId and ignores the name.
 */
using System;

namespace RenviNia.ViewModel
{
    /// <summary>
    /// 工作项的通道（List.Sort() 排序：两者都是数字时按数值，否则按文字）
    /// </summary>
    public class VM_WORKChannelInfo : IComparable<VM_WORKChannelInfo>
    {
        public string WorkChannelId { get; set; } = "";
        public string WorkChannelName { get; set; } = "";

        public int CompareTo(VM_WORKChannelInfo other)
        {
            long x, y;
            // For example, "9" and "10" both parse as numbers, so "9" comes first. For "A" and
            // "10", ordinal order puts "10" first because '1' is below 'A'.
            if (long.TryParse(this.WorkChannelId, out x) && long.TryParse(other.WorkChannelId, out y))
            {
                return x.CompareTo(y);
            }
            return string.CompareOrdinal(this.WorkChannelId, other.WorkChannelId);
        }
    }
}
