/*
 * Pairs the strings ModelTxt and ModelVal, both starting empty.
 */
namespace RenviNia.ViewModel
{
    /// <summary>
    /// 物品型号（尺码）
    /// </summary>
    public class VM_GOODSMODEL
    {
        public string ModelTxt { get; set; } = "";
        public string ModelVal { get; set; } = "";
    }
}
