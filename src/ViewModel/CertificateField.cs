/*
 * Describes one printable template field. FieldSublist nests further fields of the same type and
 * starts empty; FontColor and Fontfamily stay null, and the size and positions stay 0, until set.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace RenviNia.ViewModel
{
    /// <summary>
    /// 模板的打印字段
    /// </summary>
    public class CertificateField
    {
        public List<CertificateField> FieldSublist { get; set; } = new List<CertificateField>();
        public bool IsPrint { get; set; }
        public bool IsCustomField { get; set; }
        public string FieldName { get; set; } = "";
        public string FieldNameEN { get; set; } = "";
        public Brush FontColor { get; set; }
        public double FontSize { get; set; }
        public FontFamily Fontfamily { get; set; }
        public double FieldXPosition { get; set; }
        public double FieldYPosition { get; set; }
    }
}
