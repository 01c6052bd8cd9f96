/*
 * Backs a certificate template editor and printer. It holds page, orientation, colour and font
 * choices as change-notifying properties and keeps an editable list of certificate fields.
 * LoadLocalFieldSettingInfo merges a local XML config into FieldsList, and SaveLocalTemplate
 * writes the list back. PrintContent draws the template image and then each printable field onto a
 * DrawingVisual for the default print queue. Field values come through SearchFieldValue from the
 * first row of a global data table, or the field names are drawn when that table is empty.
 * SetTemplateImage writes Global.TemplateWidth and TemplateHeight, which DrawTemplatePicture
 * divides by when scaling the background image.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Text;
using System.Globalization;
using System.Linq;
using System.Printing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Xps;
using System.Xml.Serialization;
using System.Xml.Xsl;
using RenviNia.Model;
using RenviNia.Util;

namespace RenviNia.ViewModel
{
	public class VM_Template:INotifyPropertyChanged
	{
		#region 初始化
		/// <summary>
		/// Fills the single-entry page size and orientation lists, selects Black by reflection,
		/// loads the font list from the server font file, copies the current certificate from
		/// Global and builds the guide lines.
		/// </summary>
		public VM_Template()
		{
			this._pageMediaSizes = new string[]
			{
				Global.ScorePaperName//目前版本取消切换page Size
			};
			this._pageOrientations = new string[]
			{
				"纵向"
			};
			// Black is the only colour offered.
			Type type = typeof(System.Windows.Media.Colors);
			// GetProperty returns the PropertyInfo describing Colors.Black, not a Color value, so
			// anything bound to SelectedColor or Colors has to read the property to get the
			// colour.
			this.SelectedColor = type.GetProperty("Black");
			this.Colors = new PropertyInfo[]
			{
				this.SelectedColor
			};
			// FontFamilys is assigned three times in this constructor, and each assignment raises
			// a notification; only the list built from ServerFontList at the end is kept.
			this.FontFamilys = Fonts.SystemFontFamilies.ToArray();
			 	using InstalledFontCollection installedFontCollection = new InstalledFontCollection();
			this.FontFamilys = new FontFamily[installedFontCollection.Families.Count()];
			// This loop only writes the installed font names to the console.
			foreach (System.Drawing.FontFamily fontFamily in installedFontCollection.Families)
			{
				Console.WriteLine(fontFamily.Name);
			}
			this.ServerFontList = LogUtil.readFontFile();
			List<FontFamily> list = new List<FontFamily>();
			foreach (string item in this.ServerFontList)
			{
				list.Add(new FontFamily(item));
			}
			this.FontFamilys = list.ToArray();
			this.CurrentCert = Global.CERTID;
			// Builds 60 entries (num * 3) spaced 20 apart: for i from 0 to 59, X and Y are both i
			// * 20, so the offsets run 0, 20, …, 1180, and Space is 20.
			int num = 20;
			for (int i = 0; i < num * 3; i++)
			{
				int value = i * num;
				LineInfo line = new LineInfo();
				line.X = value;
				line.Y = value;
				line.Space = num;
				this.horLines.Add(line);
			}
		}
		#endregion

		#region 服务器字段设置
		/// <summary>
		/// 保存字段信息到服务器
		/// </summary>
		public bool UploadFieldSettingInfoTOServer()
		{
			return false;
		}

		/// <summary>
		/// 封装json字符串形式再发送到服务器
		/// </summary>
		private FieldJsonStruct CreateFieldJsonStruct(CertificateField field)
		{
			// Every value is turned into text with ToString, so the result carries strings for the
			// coordinates, colour, size and font family.
			FieldJsonStruct fieldJsonStruct = new FieldJsonStruct();
			fieldJsonStruct.selectedField = field.FieldNameEN;
			fieldJsonStruct.x_coordinate = field.FieldXPosition.ToString();
			fieldJsonStruct.y_coordinate = field.FieldYPosition.ToString();
			fieldJsonStruct.font_color = field.FontColor.ToString();
			fieldJsonStruct.font_size = field.FontSize.ToString();
			fieldJsonStruct.font_family = field.Fontfamily.ToString();
			return fieldJsonStruct;
		}

		/// <summary>
		/// 从服务器加载字段信息
		/// </summary>
		public void DownLoadFieldSettingInfoFromServer()
		{
		}
		#endregion

		#region 本地字段设置
		/// <summary>
		/// 从本地XML文件中获取字段设置信息
		/// </summary>
		public void LoadLocalFieldSettingInfo()
		{
			// A null result means nothing was loaded, and FieldsList is left as it was.
			List<CertificateField> list = XmlHandler.LoadTemplateConfig();
			if (list != null)
			{
				this.UpdateFieldsList(list);
			}
		}

		/// <summary>
		/// 更新字段信息列表
		/// </summary>
		/// <param name="fieldList">报名字段列表</param>
		private void UpdateFieldsList(List<CertificateField> fieldList)
		{
			// For each loaded field, finds the existing field with the same FieldNameEN and copies
			// its position, colour, size and font into it, marking it printable. A parent that has
			// a sublist is matched only through its children, never by its own name. The first
			// match wins. Loaded fields with no match are dropped unless they are custom fields.
			// Custom fields are appended as the loaded objects themselves, whether or not a match
			// was found.
			if (fieldList.Count > 0)
			{
				foreach (CertificateField fieldNew in fieldList)
				{
					CertificateField certificateField = null;
					foreach (CertificateField certificateField2 in this.FieldsList)
					{
						if (certificateField2.FieldSublist.Count > 0)
						{
							foreach (CertificateField certificateField3 in certificateField2.FieldSublist)
							{
								if (certificateField3.FieldNameEN.Equals(fieldNew.FieldNameEN))
								{
									certificateField = certificateField3;
									// This break leaves only the sublist loop; the check below
									// ends the outer search once a match is set.
									break;
								}
							}
						}
						else if (certificateField2.FieldNameEN.Equals(fieldNew.FieldNameEN))
						{
							certificateField = certificateField2;
						}
						if (certificateField != null)
						{
							break;
						}
					}
					if (certificateField != null)
					{
						certificateField.FieldXPosition = fieldNew.FieldXPosition;
						certificateField.FieldYPosition = fieldNew.FieldYPosition;
						certificateField.FontColor = fieldNew.FontColor;
						certificateField.FontSize = fieldNew.FontSize;
						certificateField.Fontfamily = fieldNew.Fontfamily;
						certificateField.IsPrint = true;
					}
					if (fieldNew.IsCustomField)
					{
						fieldNew.IsPrint = true;
						this.FieldsList.Add(fieldNew);
					}
				}
			}
		}
		#endregion

		#region 打印相关
		/// <summary>
		/// 保存字段配置到本地XML文件中
		/// </summary>
		public string SaveLocalTemplate()
		{
			// Returns a user-facing message instead of a bool, and XmlHandler is not called at all
			// when the list is empty.
			string result = string.Empty;
			//保存FieldsList信息到XML文件中
			if (FieldsList.Count > 0)
			{
				if (XmlHandler.SaveTemplateConfig(FieldsList))
				{
					result = "保存成功！";
				}
				else
				{
					result = "保存失败！";
				}
			}
			else
			{
				result = "保存失败，模板字段为空！";
			}

			return result;
		}

		/// <summary>
		/// 打印证书内容(无业务关联)
		/// </summary>
		public string PrintContent(bool isTestFlg,bool isPrintView,out DrawingVisual _visual)
		{
			// Returns an empty string on success. On any exception it returns
			// Global.MSG_CONT_SYS_NG with an empty visual. isTestFlg picks the test data table,
			// and isPrintView fills _visual without sending it to the printer.
			LogUtil.ConsoleNowTime("打印前");
			try
			{
				using LocalPrintServer lps = new LocalPrintServer();
				using PrintQueue printq = lps.DefaultPrintQueue;
				PageOrientation pageOrientation = PageOrientation.Portrait;
				// Any orientation other than "横向", including null, prints portrait; this method
				// does not set the page media size.
				if (selectedPageOrientation == "横向")
				{
					pageOrientation = PageOrientation.Landscape;
				}
				printq.UserPrintTicket.PageOrientation = pageOrientation;
				XpsDocumentWriter xpsWriter = PrintQueue.CreateXpsDocumentWriter(printq);
				DrawingVisual drawingsVisual = new DrawingVisual();

				string printval;
				// && binds tighter than ||, so the test is (normal mode and the normal table has
				// rows) or (test mode and the test table has rows). For example, test mode with an
				// empty test table falls to the else branch even if the normal table has rows.
				if (!isTestFlg && Global.CertificationDataTable.Rows.Count > 0 || isTestFlg && Global.CertificationTestDataTable.Rows.Count>0)
				{
					// Holds the largest Y among the printed fields so the optional image can go 50
					// units below it. With fields at Y 120 and 340, the image's top edge is at
					// 390. The text height is not counted.
					double maxY = 0;
					using (DrawingContext drawingContext = drawingsVisual.RenderOpen())
					{
						//绘画图片
						DrawTemplatePicture(drawingContext);
						//绘制字段，赋值
						foreach (CertificateField field in Global.CertificateFieldList)
						{
							// A field with a sublist draws only its printable children; its own
							// IsPrint is not checked.
							if (field.FieldSublist.Count > 0)
							{
								foreach (CertificateField subField in field.FieldSublist)
								{
									if (subField.IsPrint)
									{
										printval = this.SearchFieldValue(subField.FieldNameEN,isTestFlg);
										FormattedText drawstring = new FormattedText(printval, CultureInfo.CurrentCulture,
											FlowDirection.LeftToRight,
											new Typeface(subField.Fontfamily.ToString()),
											subField.FontSize,
											subField.FontColor);
										drawingContext.DrawText(drawstring,
											new Point(subField.FieldXPosition,
												subField.FieldYPosition));
										if (maxY < subField.FieldYPosition)
										{
											maxY = subField.FieldYPosition;
										}
									}
								}
							}
							else
							{
								if (field.IsPrint)
								{
									//自定义字段内容，如 体重：  65公斤
									if (field.IsCustomField)
									{
										// A custom field has no table value, so its FieldName is
										// drawn as literal text.
										printval = field.FieldName;
									}
									else
									{
										printval = this.SearchFieldValue(field.FieldNameEN,isTestFlg);
									}
									FormattedText drawstring = new FormattedText(printval, CultureInfo.CurrentCulture,
										FlowDirection.LeftToRight, new Typeface(field.Fontfamily.ToString()),
										field.FontSize, field.FontColor);
									drawingContext.DrawText(drawstring,
										new Point(field.FieldXPosition, field.FieldYPosition));
									if (maxY < field.FieldYPosition)
									{
										maxY = field.FieldYPosition;
									}
								}
							}
						}

						if (Global.IsPrintImgFlg)
						{
							//证书和码片同时输出
							try
							{
								// The file name is TemplateDirectory followed by CMPT_ID, an
								// underscore, WORK_ID and ".jpg". A failure here is only logged,
								// and the fields already drawn are kept.
								string path = string.Format("{0}{1}_{2}.jpg", Global.TemplateDirectory, Global.CMPT_ID, Global.WORK_ID);
								BitmapImage bitImg = new BitmapImage(new Uri(path, UriKind.Relative));
								// The image is drawn at its pixel width and height, 10 units from
								// the left edge.
								drawingContext.DrawImage(bitImg,
									new Rect(10, maxY + 50, bitImg.PixelWidth, bitImg.PixelHeight));
							}
							catch (Exception e3)
							{
								Console.WriteLine("PrintImage.jpg：" + e3.Message);
								LogUtil.writeErrorLog("PrintImage.jpg不存在");
							}
						}
					}
					// This is set after the using block ends, so the visual's content has already
					// been committed by closing the context.
					_visual = drawingsVisual;
					if (!isPrintView)
						xpsWriter.Write(drawingsVisual);
				}
				else
				{
					// With no data row, the field names are drawn as placeholders. The finally
					// block closes the context before the visual is handed out or written, as the
					// using block does in the branch above.
					DrawingContext drawingContext = drawingsVisual.RenderOpen();
					try
					{
						//绘画图片
						DrawTemplatePicture(drawingContext);
						//绘制字段，赋值
						foreach (CertificateField field in Global.CertificateFieldList)
						{
							if (field.FieldSublist.Count > 0)
							{
								foreach (CertificateField subField in field.FieldSublist)
								{
									if (subField.IsPrint)
									{
										FormattedText drawstring = new FormattedText(subField.FieldName,
										 CultureInfo.CurrentCulture,
										 FlowDirection.LeftToRight,
										 new Typeface(subField.Fontfamily.ToString()),
										 subField.FontSize,
										 subField.FontColor);

										drawingContext.DrawText(drawstring,
											 new Point(subField.FieldXPosition,
											 subField.FieldYPosition));
									}
								}
							}
							else
							{
								if (field.IsPrint)
								{
									FormattedText drawstring = new FormattedText(field.FieldName,
									 CultureInfo.CurrentCulture,
									 FlowDirection.LeftToRight,
									 new Typeface(field.Fontfamily.ToString()),
									 field.FontSize,
									 field.FontColor);

									drawingContext.DrawText(drawstring,
										 new Point(field.FieldXPosition,
										 field.FieldYPosition));
								}
							}
						}
					}
					finally
					{
						if (drawingContext != null)
							((IDisposable)drawingContext).Dispose();
					}

					_visual = drawingsVisual;
					if (!isPrintView)
						xpsWriter.Write(drawingsVisual);
				}
				LogUtil.ConsoleNowTime("打印后");
			}
			catch (Exception e)
			{
				LogUtil.writeErrorLog("打印异常：" + e.Message);
				_visual = new DrawingVisual();
				return Global.MSG_CONT_SYS_NG;
			}
			return "";
		}

		//查找相对应字段，返回字段值
		private string SearchFieldValue(string data,bool isTestFlg)
		{
			// A single space is returned when the lookup throws, for example when the table has no
			// rows or lacks the column.
			string result = " ";
			DataTable table = isTestFlg ? Global.CertificationTestDataTable : Global.CertificationDataTable;
			try
			{
				//这里把key后面的_val去掉
				string key = data.Replace("_val", "");
				if (key == "claimTime")
				{
					// claimTime is not read from the table; it is the local time when the
					// certificate is printed.
					return DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
				}
				else if (key == "identityType")
				{
					string idCardNo = table.Rows[0]["idCardNo"].ToString();

					// An 18-character number gives "身份证", any other non-empty number gives "其他",
					// and an empty one gives an empty string.
					if (!string.IsNullOrEmpty(idCardNo) && idCardNo.Length == 18)
					{
						return "身份证";
					}
					else if (!string.IsNullOrEmpty(idCardNo))
					{
						return "其他";
					}
					else
						return "";
					
				}
				else if (key == "idCardNo")
				{
					string idCardNo = table.Rows[0]["idCardNo"].ToString();

					if (!string.IsNullOrEmpty(idCardNo) && idCardNo.Length >= 14)
					{
						// Numbers of 14 or more characters keep the first 4 characters and
						// everything from index 14. "ABCDEFGHIJKLMNOPQR" becomes "ABCD******OPQR".
						// Numbers of 6 to 13 characters keep the first 2 characters and everything
						// from index 5, so "ABCDEFGH" becomes "AB***FGH". Shorter numbers give an
						// empty string.
						return idCardNo.Substring(0, 4) + "******" + idCardNo.Substring(14);
					}
					else if (!string.IsNullOrEmpty(idCardNo) && idCardNo.Length >= 6)
					{
						return idCardNo.Substring(0, 2) + "***" + idCardNo.Substring(5);
					}
					else
						return "";
				}
				else if (key == "clothesSize")
				{
					string result1 = table.Rows[0][key].ToString();

					bool vestFlag = Global.isClothesSizeBrackets;
					
					// With the flag set, "L" prints as " ( L ) ".
					if (vestFlag)
						return " ( " + result1 + " ) ";
					else
						return result1;
				}
				else if (key == "gender")
				{
					string result1 = table.Rows[0][key].ToString();
					// "0" maps to 男 and "1" maps to 女; anything else, including an empty cell,
					// maps to 不明.
					return result1 == "0" ? "男" : (result1 == "1" ? "女" : "不明");
				}

				// Any other key is read straight from the first row as a column name.
				return table.Rows[0][key].ToString();
			}
			catch (Exception e1)
			{
				LogUtil.writeErrorLog("SearchFieldValue[" + data + "]：" + e1.Message);
			}
			return result;
		}

		/// <summary>
		/// 打印效果预览图使用
		/// </summary>
		/// <returns></returns>
		public string PrintTest()
		{
			// Unlike PrintContent, this always writes to the printer and sets the page media size.
			// It draws only top-level FieldsList entries in a fixed typeface, with no template
			// image and no sublists. If SelectedPageSize is not a PageMediaSizeName member name,
			// Enum.Parse throws and the method returns Global.MSG_CONT_SYS_NG.
			try
			{
				using LocalPrintServer lps = new LocalPrintServer();
				using PrintQueue printq = lps.DefaultPrintQueue;
				PageOrientation pageOrientation = PageOrientation.Portrait;
				if (this.selectedPageOrientation == "横向")
				{
					pageOrientation = PageOrientation.Landscape;
				}
				printq.UserPrintTicket.PageOrientation = pageOrientation;
				PageMediaSizeName pageMediaSizeName =
					(PageMediaSizeName)
						Enum.Parse(typeof(PageMediaSizeName), SelectedPageSize);
				PageMediaSize pageMediaSize = new PageMediaSize(pageMediaSizeName);
				printq.UserPrintTicket.PageMediaSize = pageMediaSize;
				XpsDocumentWriter xpsWriter = PrintQueue.CreateXpsDocumentWriter(printq);
				DrawingVisual drawingsVisual = new DrawingVisual();
				using (DrawingContext drawingContext = drawingsVisual.RenderOpen())
				{
					//绘制字段，赋值
					foreach (CertificateField field in this.FieldsList)
					{
						if (field.IsPrint)
						{
							FormattedText drawstring = new FormattedText(field.FieldName, CultureInfo.CurrentCulture,
								FlowDirection.LeftToRight, new Typeface("思源黑体"),
								field.FontSize, field.FontColor);
							drawingContext.DrawText(drawstring,
								new Point(field.FieldXPosition, field.FieldYPosition));
						}
					}
				}
				xpsWriter.Write(drawingsVisual);
			}
			catch (Exception e)
			{
				LogUtil.writeErrorLog("PrintTest：" + e.Message);
				return Global.MSG_CONT_SYS_NG;
			}
			return "";
		}
		#endregion

		#region 模板设置
		public void SetTemplateImage(string pagesize,string orientation)
		{
			if (!string.IsNullOrWhiteSpace(Global.TemplatePicPath))
			{
				//载入图片
				try
				{
					// If building the Uri or the bitmap throws, the method logs and returns before
					// TemplateWidth and TemplateHeight are touched. The bitmap itself is not used
					// afterwards.
					BitmapImage bitImg = new BitmapImage(new Uri(Global.TemplatePicPath, UriKind.Absolute));
					Size size = new Size();
					size.Height = Global.ScorePaperHeight;
					size.Width = Global.ScorePaperWidth;
					this.PageSizeDic[Global.ScorePaperName] = size;
				}
				catch(Exception e1)
				{
					LogUtil.writeErrorLog("new BitmapImage:"+e1.Message);
					return;
				}
				// This lookup throws KeyNotFoundException when pagesize has no entry, that is,
				// when it is not ScorePaperName.
				Size size1 = this.PageSizeDic[pagesize];
				// Starts as 0 by 0. "纵向" copies the paper size and "横向" swaps it, so 800 by 600
				// becomes 600 wide and 800 high. Any other value, or null, stores 0 by 0 in the
				// globals.
				Size size2 = default(Size);
				if (orientation != null)
				{
					if (orientation != "横向")
					{
						if (orientation == "纵向")
						{
							size2 = size1;
						}
					}
					else
					{
						size2.Width = size1.Height;
						size2.Height = size1.Width;
					}
				}
				Global.TemplateWidth = size2.Width;
				Global.TemplateHeight = size2.Height;
				return;
			}
			// This is reached only when the path is null, empty or whitespace; the template size
			// globals keep their previous values.
			LogUtil.writeErrorLog(string.Format("该路径不存在文件：{0}", Global.TemplatePicPath));
		}

		//绘制模板图片
		private void DrawTemplatePicture(DrawingContext dc)
		{
			try
			{
				double width = Global.TemplateRealWidth;
                // Keeps the image's aspect ratio at the fixed printed width. A real width of 1000
                // with a 2000 by 3000 template gives a height of 1500.
                double height = Global.TemplateRealWidth / Global.TemplateWidth * Global.TemplateHeight;
                string templateImgUrl = Global.TemplatePicPath;
                BitmapSource bitImg = new BitmapImage(new Uri(templateImgUrl, UriKind.Absolute));
				dc.DrawImage(bitImg, new Rect(0, 0, width, height));
			}
			catch (Exception e3)
			{
				// Any failure only skips the background image; the caller goes on drawing fields.
				LogUtil.writeErrorLog("PrintImage.jpg：" + e3.Message);
			}
		}
		#endregion

		#region 领包打印
		/// <summary>
		/// 打印功能
		/// </summary>
		/// <param name="chgDeviceId">变更后的设备号</param>
		/// <param name="chgClothesSize">变更后的服装尺码</param>
		public static void printTemplate(string chgDeviceId,string chgClothesSize)
		{
			//出证开关
			if (Global.IsPrintTmpFlg)
			{
				// Runs only when certificate printing is switched on. The table is cleared so that
				// row 0, which SearchFieldValue reads, belongs to this enrolment.
				VM_InfoSetting vm_InfoSetting = VM_InfoSetting.GetInstance();

				VM_EnrollInfo vm_EnrollInfo = vm_InfoSetting.EnrollInfo;

				Global.CertificationDataTable.Rows.Clear();

				DataRowCollection datarow = Global.CertificationDataTable.Rows;
				// Values are added by position, so their order must match the column order of
				// CertificationDataTable. A null or empty change value falls back to the
				// enrolment's own device id or clothes size.
				datarow.Add(
					vm_EnrollInfo.RoadId,
					vm_EnrollInfo.RoadName,
					vm_EnrollInfo.TeamId,
					vm_EnrollInfo.EnrollId,
					vm_EnrollInfo.MemberName,
					vm_EnrollInfo.MarkNo,
					vm_EnrollInfo.Sex,
					vm_EnrollInfo.PhoneNo,
					vm_EnrollInfo.Country,
					vm_EnrollInfo.IdentityNo,
					String.IsNullOrEmpty(chgDeviceId) ? vm_EnrollInfo.DeviceId : chgDeviceId,
					vm_EnrollInfo.GpsId,
					String.IsNullOrEmpty(chgClothesSize) ? vm_EnrollInfo.ClothesSize : chgClothesSize,
					vm_EnrollInfo.Remark,
					vm_EnrollInfo.Remark1,
					vm_EnrollInfo.Remark2,
					vm_EnrollInfo.Remark3,
					vm_EnrollInfo.Remark4,
					vm_EnrollInfo.Remark5,
					vm_EnrollInfo.Remark6,
					vm_EnrollInfo.Remark7,
					vm_EnrollInfo.Remark8,
					vm_EnrollInfo.PhotoUrl,
					vm_EnrollInfo.PhotoSUrl,
					vm_EnrollInfo.PicUrl);
				DrawingVisual _visual;

				// Prints straight to the printer with real data; the returned message and the
				// visual are not used.
				Global.Template.PrintContent(false, false, out _visual);
			}
		}
		#endregion
		#region 变量（字段）
		private string[] _pageMediaSizes;

		private FontFamily[] fontFamilys;

		private string[] _pageOrientations;

		/// <summary>
		/// Stays null until set, which PrintContent and PrintTest treat as portrait.
		/// </summary>
		public string selectedPageOrientation;

		private PropertyInfo[] colors;

		private PropertyInfo selectedColor;

		public List<string> ServerFontList = new List<string>();

		private string _pageSize = Global.ScorePaperName;

		public FontFamily selectedFontFamily = new FontFamily("微软雅黑");

		public string publishStatu = "发 布";

		private double fontsizes = 16.0;

		private List<CertificateField> fieldsList = new List<CertificateField>();

		private List<LineInfo> horLines = new List<LineInfo>();

		private VM_CMPTCert currentCert;

		/// <summary>
		/// In this class, entries are added only by SetTemplateImage, under Global.ScorePaperName.
		/// </summary>
		private Dictionary<string, Size> PageSizeDic = new Dictionary<string, Size>();

		public event PropertyChangedEventHandler PropertyChanged;
		#endregion
		#region 画笔设置
		public string SelectedPageSize
		{
			get
			{
				return this._pageSize;
			}
			set
			{
				this._pageSize = value;
				// The backing field takes any value, but Global.Pagesize is updated only for
				// non-blank values.
				if (!string.IsNullOrWhiteSpace(value))
				{
					Global.Pagesize = value;
				}
				this.OnPropertyChanged("SelectedPageSize");
			}
		}

		public string[] PageMediaSizes
		{
			get
			{
				return this._pageMediaSizes;
			}
			set
			{
				this._pageMediaSizes = value;
				this.OnPropertyChanged("PageMediaSizes");
			}
		}

		public FontFamily[] FontFamilys
		{
			get
			{
				return this.fontFamilys;
			}
			set
			{
				this.fontFamilys = value;
				this.OnPropertyChanged("FontFamilys");
			}
		}

		public FontFamily SelectedFontFamily
		{
			get
			{
				return this.selectedFontFamily;
			}
			set
			{
				this.selectedFontFamily = value;
				this.OnPropertyChanged("SelectedFontFamily");
			}
		}

		public string PublishStatu
		{
			get
			{
				return this.publishStatu;
			}
			set
			{
				this.publishStatu = value;
				this.OnPropertyChanged("PublishStatu");
			}
		}

		public string[] PageOrientations
		{
			get
			{
				return this._pageOrientations;
			}
			set
			{
				this._pageOrientations = value;
				this.OnPropertyChanged("PageOrientations");
			}
		}

		public string SelectedPageOrientation
		{
			get
			{
				return this.selectedPageOrientation;
			}
			set
			{
				this.selectedPageOrientation = value;
				// PrintContent and PrintTest read the backing field selectedPageOrientation, so the
				// global copy set here is used elsewhere.
				if (!string.IsNullOrWhiteSpace(value))
				{
					Global.PageOrientation = value;
				}
				this.OnPropertyChanged("SelectedPageOrientation");
			}
		}

		public PropertyInfo[] Colors
		{
			get
			{
				return this.colors;
			}
			set
			{
				this.colors = value;
				this.OnPropertyChanged("Colors");
			}
		}

		public PropertyInfo SelectedColor
		{
			get
			{
				return this.selectedColor;
			}
			set
			{
				this.selectedColor = value;
				this.OnPropertyChanged("SelectedColor");
			}
		}

		public double Fontsizes
		{
			get
			{
				return this.fontsizes;
			}
			set
			{
				this.fontsizes = value;
				this.OnPropertyChanged("Fontsizes");
			}
		}

		/// <summary>
		/// There is no setter; the list is changed in place, and adding fields raises no
		/// PropertyChanged.
		/// </summary>
		public List<CertificateField> FieldsList
		{
			get
			{
				return this.fieldsList;
			}
		}

		public List<LineInfo> HorLines
		{
			get
			{
				return this.horLines;
			}
			set
			{
				horLines = value;
				OnPropertyChanged("HorLines");
			}
		}

		public VM_CMPTCert CurrentCert
		{
			get
			{
				return this.currentCert;
			}
			set
			{
				this.currentCert = value;
				this.OnPropertyChanged("CurrentCert");
			}
		}
		#endregion
		#region 更改属性
		protected virtual void OnPropertyChanged(string propertyName = null)
		{
			// The delegate is read once into a local so that the null check and the call use the
			// same value.
			PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
			if (propertyChanged != null)
			{
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
	}
}
