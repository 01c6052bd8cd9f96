/*
 * Persists a certificate template's layout as an XML file and reads it back, keeping
 * Global.CertificateFieldList in step with the printable fields either way. SaveTemplateConfig
 * writes the background image name, page size, orientation and one Field element per printable
 * field through AddFieldXMLElement, then saves the file. LoadTemplateConfig reads the same file
 * back, rebuilding both a returned list and the global list, and restores the page globals. Both
 * derive the file name from Global.TemplateDirectory, Global.CMPT_ID and Global.WORK_ID, so those
 * must be set the same way before either call for a load to find what a save wrote.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Xml;

using RenviNia.ViewModel;
using RenviNia.Util;

namespace RenviNia.Model
{
    public class XmlHandler
    {
        //保存模板样式配置  类“\“型field类保存子类  @文件名【cmptId_workId】
        public static bool SaveTemplateConfig(List<CertificateField> FieldList)
        {
            // Stays false unless every step up to and including the file save succeeds; any
            // exception is logged and reported as false.
            bool btRunStatus = false;
            try
            {
                // TemplateDirectory is joined without a separator, so it must end with one; e.g.
                // directory "T\", CMPT_ID "12", WORK_ID "3" gives "T\12_3.xml".
                String strTemplateConfigPath = String.Format("{0}{1}_{2}.xml",
                      Global.TemplateDirectory, Global.CMPT_ID, Global.WORK_ID);

                XmlDocument docMain = new XmlDocument();

                //文档声明
                XmlDeclaration xmldecl;
                // The gb2312 encoding named here is the one XmlDocument.Save uses when writing the
                // file.
                xmldecl = docMain.CreateXmlDeclaration("1.0", "gb2312", null);
                docMain.AppendChild(xmldecl);

                //写根节点
                XmlElement Template = docMain.CreateElement("Template");
                docMain.AppendChild(Template);

                {
                    //结果空也仍然需要写入  以免下次读取异常
                    //写证书背景
                    XmlElement BackgroundImage = docMain.CreateElement("BackgroundImage");
                    // Only the file name is stored; LoadTemplateConfig puts TemplateDirectory back
                    // in front of it, so the image is expected to sit in that directory.
                    BackgroundImage.InnerText = Path.GetFileName(Global.TemplatePicPath);
                    Template.AppendChild(BackgroundImage);

                    //写证书页面尺寸
                    XmlElement PageSize = docMain.CreateElement("PageSize");
                    PageSize.InnerText = Global.Pagesize;
                    Template.AppendChild(PageSize);

                    //写证书页面方向
                    XmlElement PageOrientation = docMain.CreateElement("PageOrientation");
                    PageOrientation.InnerText = Global.PageOrientation;
                    Template.AppendChild(PageOrientation);

                    //写证书字段列表
                    XmlElement fieldslist = docMain.CreateElement("FieldList");
                    Template.AppendChild(fieldslist);

                    // The global list is rebuilt from scratch so it holds exactly the fields
                    // written to the file; if saving throws partway, it keeps only the fields
                    // added before the failure.
                    Global.CertificateFieldList.Clear();
                    foreach (CertificateField parentfield in FieldList)
                    {
                        //写证书字段值
                        if (parentfield.FieldSublist.Count > 0)
                        {
                            foreach (CertificateField strField in parentfield.FieldSublist)
                            {
                                // Non-printing fields are left out of both the file and the global
                                // list, which is why every field read back is marked IsPrint.
                                if (!strField.IsPrint) continue;

                                AddFieldXMLElement(docMain, fieldslist, strField);
                                Global.CertificateFieldList.Add(strField);
                            }
                        }
                        else
                        {
                            if (!parentfield.IsPrint) continue;

                            Global.CertificateFieldList.Add(parentfield);
                            AddFieldXMLElement(docMain, fieldslist, parentfield);

                        }
                    }
                }
                // Save overwrites any existing file at this path.
                docMain.Save(strTemplateConfigPath);
                btRunStatus = true;
            }
            catch (Exception ex)
            {
                LogUtil.writeExceptionLog(ex);
                btRunStatus = false;
            }
            return btRunStatus;
        }

        //为证书添加单个字段
        private static void AddFieldXMLElement(XmlDocument xmldoc, XmlElement parentElement, CertificateField fieldObj)
        {
            // Child element names here must match the names LoadTemplateConfig selects, or loading
            // hits a missing node and fails as a whole.
            XmlElement field = xmldoc.CreateElement("Field");
            {
                XmlElement name = xmldoc.CreateElement("FieldNameCH");
                name.InnerText = fieldObj.FieldName;
                field.AppendChild(name);

                XmlElement nameEN = xmldoc.CreateElement("FieldNameEN");
                nameEN.InnerText = fieldObj.FieldNameEN;
                field.AppendChild(nameEN);

                XmlElement fontcolor = xmldoc.CreateElement("FontColor");
                // The brush's text form is what BrushConverter parses back on load.
                fontcolor.InnerText = fieldObj.FontColor.ToString();
                field.AppendChild(fontcolor);

                XmlElement fontsize = xmldoc.CreateElement("FontSize");
                // One decimal place, e.g. 12.34 becomes "12.3"; like the two-decimal positions
                // below, it uses the current culture, matching double.Parse on load.
                fontsize.InnerText = fieldObj.FontSize.ToString("0.0");
                field.AppendChild(fontsize);

                XmlElement fontfamily = xmldoc.CreateElement("FontFamily");
                fontfamily.InnerText = fieldObj.Fontfamily.ToString();
                field.AppendChild(fontfamily);

                XmlElement iscustom = xmldoc.CreateElement("IsCustomString");
                // Only the exact text "True" reads back as a custom field.
                iscustom.InnerText = fieldObj.IsCustomField.ToString();
                field.AppendChild(iscustom);

                XmlElement position = xmldoc.CreateElement("FieldPosition");
                position.SetAttribute("X", fieldObj.FieldXPosition.ToString("0.00"));
                position.SetAttribute("Y", fieldObj.FieldYPosition.ToString("0.00"));
                field.AppendChild(position);
            }
            parentElement.AppendChild(field);
            return;
        }

        //读取模板样式配置
        public static List<CertificateField> LoadTemplateConfig()
        {
            // A null CERTID returns null before anything else happens, so the global list is left
            // untouched in that case.
            if (Global.CERTID == null) return null;

            List<CertificateField> models = new List<CertificateField>();
            try
            {
                //读取模板
                Global.CertificateFieldList.Clear();
                // Must build the same path as SaveTemplateConfig.
                String strTemplateConfigPath = String.Format("{0}{1}_{2}.xml",
                      Global.TemplateDirectory, Global.CMPT_ID, Global.WORK_ID);

                // When no file exists the result is an empty list, not null, and the global list
                // stays cleared.
                if (File.Exists(strTemplateConfigPath))
                {
                    XmlDocument xmldoc = new XmlDocument();
                    xmldoc.Load(strTemplateConfigPath);

                    {
                        //读取证书背景
                        XmlNode BackgroundImage = xmldoc.SelectSingleNode(@"/Template/BackgroundImage");
                        // Any missing element gives a null node here or below; the exception is
                        // caught and the whole result becomes null.
                        Global.TemplatePicPath = String.Format("{0}{1}", Global.TemplateDirectory, BackgroundImage.InnerText);

                        //读取证书页面尺寸
                        XmlNode PageSize = xmldoc.SelectSingleNode(@"/Template/PageSize");
                        Global.Pagesize = PageSize.InnerText;

                        //读取证书页面方向
                        XmlNode PageOrientation = xmldoc.SelectSingleNode(@"/Template/PageOrientation");
                        Global.PageOrientation = PageOrientation.InnerText;
                    }

                    //读取证书字段
                    XmlNodeList field_nodes = xmldoc.SelectNodes(@"/Template/FieldList/Field");
                    // Fields come back in the order they were written.
                    foreach (XmlNode n in field_nodes)
                    {
                        XmlNode fieldNameNode = n.SelectSingleNode("FieldNameCH");
                        String fieldName = fieldNameNode.InnerText;

                        XmlNode fieldNameEnNode = n.SelectSingleNode("FieldNameEN");
                        String fieldNameEn = fieldNameEnNode.InnerText;

                        XmlNode fontcolorNode = n.SelectSingleNode("FontColor");
                        String fontColor = fontcolorNode.InnerText;

                        XmlNode fontSizeNode = n.SelectSingleNode("FontSize");
                        String fontSize = fontSizeNode.InnerText;

                        XmlNode fontFamilyNode = n.SelectSingleNode("FontFamily");
                        String fontFamily = fontFamilyNode.InnerText;

                        XmlNode iscustomStringNode = n.SelectSingleNode("IsCustomString");
                        String iscustomString = iscustomStringNode.InnerText;

                        XmlNode fieldpositionNode = n.SelectSingleNode("FieldPosition");
                        String xString = fieldpositionNode.Attributes["X"].Value;
                        String yString = fieldpositionNode.Attributes["Y"].Value;

                        CertificateField field = new CertificateField()
                        {
                            IsPrint = true,
                            IsCustomField = iscustomString.Equals("True"),
                            FieldName = fieldName,
                            FieldNameEN = fieldNameEn,
                            FontSize = double.Parse(fontSize),
                            Fontfamily = new FontFamily(fontFamily),
                            FieldXPosition = double.Parse(xString),
                            FieldYPosition = double.Parse(yString)
                        };

                        BrushConverter bc = new BrushConverter();

                        // A colour text that BrushConverter cannot parse throws, which discards
                        // all fields loaded so far.
                        field.FontColor = (Brush)bc.ConvertFromString(fontColor);

                        models.Add(field);
                        // Each field object is shared between the returned list and the global
                        // list.
                        Global.CertificateFieldList.Add(field);
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the returned list is null, but the global list may still hold the
                // fields added before the error.
                LogUtil.writeExceptionLog(ex);
                models = null;
            }
            return models;
        }
    }
}
