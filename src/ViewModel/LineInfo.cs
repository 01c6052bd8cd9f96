/*
 * Holds three doubles, X, Y and Space, each 0 until set.
 */
namespace RenviNia.ViewModel
{
    /// <summary>
    /// 模板辅助线
    /// </summary>
    public class LineInfo
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Space { get; set; }
    }
}
