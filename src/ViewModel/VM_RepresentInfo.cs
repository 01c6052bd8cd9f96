/*
 * Both values start as empty strings, so they are never null before anything sets them.
 */
namespace RenviNia.ViewModel
{
    /// <summary>
    /// 代领者身份证读取信息
    /// </summary>
    public class VM_RepresentInfo
    {
        public string ReadName { get; set; } = "";
        public string ReadIdentityNo { get; set; } = "";
    }
}
