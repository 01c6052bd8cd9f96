namespace RenviNia.ViewModel
{
    /// <summary>
    /// 赛事证书
    /// </summary>
    public class VM_CMPTCert
    {
    }
}
