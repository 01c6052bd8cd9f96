/*
 * All four values are public string fields that start empty rather than null.
 */
namespace RenviNia.ViewModel
{
    /// <summary>
    /// 保存时发送的领物内容（字段名即服务器的JSON键名）
    /// </summary>
    public class VM_GOODSINFO_SAVE
    {
        public string goods_id = "";
        public string goods_model = "";
        public string claim_input = "";
        public string claim_status = "";
    }
}
