/*
 * Describes one goods item. Every text value starts empty, and Goods_model_list starts as an empty
 * list; it holds the item's models as VM_GOODSMODEL entries alongside the Goods_model text.
 */
using System.Collections.Generic;

namespace RenviNia.ViewModel
{
    /// <summary>
    /// 物品信息
    /// </summary>
    public class VM_GOODSINFO
    {
        public string Goods_id { get; set; } = "";
        public string Goods_name { get; set; } = "";
        public string Goods_classify { get; set; } = "";
        public string Goods_replace { get; set; } = "";
        public string Allot_type { get; set; } = "";
        public string Goods_model { get; set; } = "";
        public string Enroll_field { get; set; } = "";
        public List<VM_GOODSMODEL> Goods_model_list { get; set; } = new List<VM_GOODSMODEL>();
    }
}
