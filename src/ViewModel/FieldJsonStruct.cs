/*
 * Every setting, coordinates and sizes included, is a string that starts empty rather than null.
 */
namespace RenviNia.ViewModel
{
    /// <summary>
    /// 字段设置的JSON结构（字段名即JSON键名）
    /// </summary>
    public class FieldJsonStruct
    {
        public string selectedField = "";
        public string x_coordinate = "";
        public string y_coordinate = "";
        public string font_color = "";
        public string font_size = "";
        public string font_family = "";
    }
}
