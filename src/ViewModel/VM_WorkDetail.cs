/*
 * Holds the Work_show and Cmpt_item_list texts, both starting empty, and GoodsList, which starts
 * as an empty list.
 */
using System.Collections.Generic;

namespace RenviNia.ViewModel
{
    /// <summary>
    /// 工作项的领物内容
    /// </summary>
    public class VM_WorkDetail
    {
        public string Work_show { get; set; } = "";
        public string Cmpt_item_list { get; set; } = "";
        public List<VM_GOODSINFO> GoodsList { get; set; } = new List<VM_GOODSINFO>();
    }
}
