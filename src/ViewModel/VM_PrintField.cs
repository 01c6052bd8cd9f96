namespace RenviNia.ViewModel
{
    /// <summary>
    /// 打印字段
    /// </summary>
    public class VM_PrintField
    {
    }
}
