/*
 * Loads a saved parameter set from a .par, .txt, .xls or .doc file into the staging table
 * tempSettingValues, choosing the reader by file extension, and copies the staged values into
 * settingValues only when that reader succeeds. The text, Excel and Word readers first require the
 * rows of infoHeader to match, then pass each value with its Ranges entry to
 * SettingValueFromOpenParameterFile, whose false result fails the load. Failures inside a reader
 * append a code to listOpenMsgCode and set errorMessage. Blank cells and repeated ids also record
 * a code but leave the load valid. Excel and Word are driven late-bound through COM reflection.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using EUControl;

namespace GalvoNor.FunctionDlg
{
	partial class ParameterListForm : FunctionForm
	{
		/// <summary>
		/// Returns true only when the selected reader completed without error. errorMessage is
		/// always assigned. A missing file, or an extension matching none of the four cases,
		/// returns false with an empty message and no code.
		/// </summary>
		protected bool openParameterFile(string filename, out string errorMessage)
		{
			errorMessage = string.Empty;
			if ((string.IsNullOrEmpty(filename) || !File.Exists(filename)))
			{
				return (false);
			}
			bool bOpenSuccessful = false;
			string extension = Path.GetExtension(filename);
			// The switch compares strings exactly, so an extension such as ".PAR" in upper case
			// matches no case and the method returns false.
			switch (extension)
			{
			  case ".par":
				{
					FileStream fs = null;
					BinaryReader br = null;
					try
					{
						// FileShare.ReadWrite lets the file be opened even while another process
						// holds it open for writing.
						fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
						br = new BinaryReader(fs);
						// BinaryReader.ReadString expects length-prefixed strings, so the file
						// must have been written the same way. The first string must contain the
						// signature text, or code 2 is recorded.
						if (!br.ReadString().Contains("Synorel Driver"))
						{
							this.listOpenMsgCode.Add(2);
							errorMessage = string.Format(this.strNotCyvalorFile + Environment.NewLine + Environment.NewLine + this.strReadFailed);
							return false;
						}
						// The second string is read only to move past it; its content is not
						// checked.
						br.ReadString();
						// Values are read in group-then-parameter order for all
						// NormalParameterGroupNumber groups, and none is checked against Ranges. A
						// file that ends early throws during ReadString and is reported as code 3.
						// In that case tempSettingValues is left partly overwritten, but
						// settingValues is untouched because bOpenSuccessful stays false.
						for (int i = 0; i < ParameterListForm.NormalParameterGroupNumber; i++)
						{
							for (int j = 0; j < this.ParameterNumbers[i]; j++)
							{
								this.tempSettingValues[i][j] = br.ReadString();
							}
						}
						bOpenSuccessful = true;
					}
					catch (Exception ex)
					{
						this.listOpenMsgCode.Add(3);
						errorMessage = string.Format(this.strException + Environment.NewLine + ex.Message + Environment.NewLine + Environment.NewLine + this.strReadFailed);
					}
					finally
					{
						// The finally block also runs on the early return after a bad signature,
						// so the reader and stream are closed on every path.
						if (br != null)
						{
							br.Close();
						}
						if (fs != null)
						{
							fs.Close();
							fs.Dispose();
						}
					}
					break;
				}
			  case ".txt":
				{
					FileStream fs = null;
					StreamReader sr = null;
					try
					{
						fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
						sr = new StreamReader(fs);
						int counter = 0;
						string line;
						// counter holds how many consecutive rows of infoHeader have matched so
						// far. The loop ends once counter reaches the row count, so any lines
						// before the header are skipped.
						while (true)
						{
							line = sr.ReadLine();
							// Reaching end of file before the whole header has matched is reported
							// as code 4.
							if (line == null)
							{
								this.listOpenMsgCode.Add(4);
								errorMessage = string.Format(this.strHeadetInfoNotMatch + Environment.NewLine + Environment.NewLine + this.strReadFailed);
								return false;
							}
							line = line.Trim();
							string[] lineArray = line.Split(new string[] {","}, StringSplitOptions.None);
							// A line is compared only when its comma-separated field count equals
							// that header row's length. Each field is trimmed before the exact
							// string comparison.
							if ((lineArray.Length == this.infoHeader[counter].Length))
							{
								bool headerMatched = true;
								for (int i = 0; (i < lineArray.Length); i++)
								{
									lineArray[i] = lineArray[i].Trim();
									if ((lineArray[i] != this.infoHeader[counter][i]))
									{
										headerMatched = false;
										break;
									}
								}
								if (headerMatched)
								{
									counter++;
									if ((counter == this.infoHeader.GetLength(0)))
									{
										break;
									}
								}
								else
								{
									// Any mismatch resets counter to 0, so the header rows must
									// appear consecutively. The next line is then compared with
									// the first header row again.
									counter = 0;
								}
							}
							else
							{
								counter = 0;
							}
						}
						// Each parameter gets one bit that is set once its value line has been
						// handled. The bits detect repeated ids here and absent parameters after
						// the loop.
						BitArray[] flagParameterOpen = new BitArray[ParameterListForm.NormalParameterGroupNumber];
						for (int i = 0; (i < ParameterListForm.NormalParameterGroupNumber); i++)
						{
							flagParameterOpen[i] = new BitArray(this.ParameterNumbers[i]);
						}
						int index = 0;
						bool bError = false;
						int numOfParameters = 0;
						int group = 0;
						// Each body line is split on single spaces, and empty tokens from runs of
						// spaces are skipped. counter now counts tokens, not header rows: token
						// 0 is the id "SYM-NN", token 1 is ignored, and token 2 is the value. For
						// example, "x-07" is upper-cased to "X-07", giving symbol "X" and
						// zero-based index 6.
						while (true)
						{
							line = sr.ReadLine();
							if ((line == null))
							{
								break;
							}
							line = line.Trim();
							string[] lineArray = line.Split(new string[] {" "}, StringSplitOptions.None);
							// counter is reused per line as the index of the current non-empty
							// token.
							counter = 0;
							for (int i = 0; (i < lineArray.Length); i++)
							{
								if ((lineArray[i] != ""))
								{
									if ((counter == 0))
									{
										// The continue statements skip counter++, so a token
										// without a usable id leaves counter at 0 and the next
										// token is tried as the id. For example, in "foo X-07 a
										// 5", "foo" has no dash and is skipped, and "X-07" becomes
										// the id.
										int dashIndex = lineArray[i].IndexOf('-');
										if (((dashIndex == -1) || (dashIndex + 1) == lineArray[i].Length))
										{
											continue;
										}
										lineArray[i] = lineArray[i].ToUpper();
										string groupSymbol = lineArray[i].Substring(0, dashIndex);
										group = -1;
										for (int j = 0; (j < ParameterListForm.NormalParameterGroupNumber); j++)
										{
											if ((groupSymbol == this.ParameterGroupSymbols[j]))
											{
												group = j;
												numOfParameters = this.ParameterNumbers[j];
												break;
											}
										}
										if ((group == -1))
										{
											continue;
										}
										string strNumber = lineArray[i].Substring((dashIndex + 1), ((lineArray[i].Length - dashIndex) - 1));
										if (!int.TryParse(strNumber, out index))
										{
											continue;
										}
										// Ids in the file are one-based, so 1 becomes index 0.
										index--;
										// An index outside the group, or a reserved parameter
										// whose range is empty, abandons the rest of the line
										// without marking an error.
										if (((index < 0) || index>= numOfParameters) || (this.Ranges[group][index] == ""))
										{
											break;
										}
										// A repeated id records code 5, and its value is ignored;
										// the load still counts as valid. errorMessage can be
										// overwritten by later messages, so only the last one
										// survives.
										if (flagParameterOpen[group][index])
										{
											this.listOpenMsgCode.Add(5);
											errorMessage = string.Format(this.ParameterGroupSymbols[group] + "-" + (index + 1).ToString("D2") + ": " + this.strParameterRepeat + Environment.NewLine);
											break;
										}
									}
									else if ((counter == 2))
									{
										// The flag is set even when the value is rejected. A
										// rejected value therefore fails the load through bError,
										// not through the missing-parameter check below.
										if (!this.SettingValueFromOpenParameterFile(group, index, this.Ranges[group][index], lineArray[i]))
										{
											bError = true;
										}
										flagParameterOpen[group][index] = true;
										break;
									}
									counter++;
								}
							}
						}
						// Every parameter with a non-empty range must have appeared in the body,
						// or the load fails with code 9. Reserved parameters may be absent.
						for (int i = 0; (i < ParameterListForm.NormalParameterGroupNumber); i++)
						{
							for (int j = 0; (j < this.ParameterNumbers[i]); j++)
							{
								if ((!flagParameterOpen[i][j] && (this.Ranges[i][j] != "")))
								{
									this.listOpenMsgCode.Add(9);
									errorMessage = string.Format(this.strParameterLack + Environment.NewLine + Environment.NewLine + this.strReadFailed);
									return false;
								}
							}
						}
						// With bError set, bOpenSuccessful stays false, so the values already
						// staged are not copied into settingValues.
						if (bError)
						{
							this.listOpenMsgCode.Add(1);
							errorMessage = Environment.NewLine + string.Format(this.strReadFailed);
						}
						else
						{
							bOpenSuccessful = true;
						}
					}
					catch (Exception ex)
					{
						this.listOpenMsgCode.Add(3);
						errorMessage = string.Format(this.strException + Environment.NewLine + ex.Message + Environment.NewLine + Environment.NewLine + this.strReadFailed);
					}
					finally
					{
						if (sr != null)
						{
							sr.Close();
							sr.Dispose();
						}
						if (fs != null)
						{
							fs.Close();
							fs.Dispose();
						}
					}
					break;
				}
			  case ".xls":
				{
					// Type.Missing is passed for the optional COM arguments that are left at their
					// defaults.
					object missing = System.Type.Missing;
					object objectApp = null;
					object workbooks = null;
					object objectBook = null;
					object objectSheets = null;
					object objectInfoSheet = null;
					object objectSheet = null;
					object objectCells = null;
					object objectRange = null;
					object objectColumn = null;
					object objectRows = null;
					object value = null;
					object[] paraOpen = null;
					try
					{
						// GetTypeFromProgID returns null when no Excel automation server is
						// registered. This case and a null instance both report code 10.
						Type objectApplication = Type.GetTypeFromProgID("Excel.Application");
						if ((objectApplication == null))
						{
							this.listOpenMsgCode.Add(10);
							errorMessage = string.Format(this.strExcelNotExe + Environment.NewLine + Environment.NewLine + this.strReadFailed);
							return false;
						}
						objectApp = Activator.CreateInstance(objectApplication);
						if ((objectApp == null))
						{
							this.listOpenMsgCode.Add(10);
							errorMessage = string.Format(this.strExcelNotExe + Environment.NewLine + Environment.NewLine + this.strReadFailed);
							return false;
						}
						workbooks = objectApp.GetType().InvokeMember("Workbooks", BindingFlags.GetProperty, null, objectApp, null);
						// The third argument, true, opens the workbook read-only.
						paraOpen = new object[] {filename, missing, true, missing, missing, missing, false, missing, missing, missing, missing, missing, missing};
						objectBook = workbooks.GetType().InvokeMember("_Open", BindingFlags.InvokeMethod, null, workbooks, paraOpen);
						objectSheets = objectBook.GetType().InvokeMember("Sheets", BindingFlags.GetProperty, null, objectBook, null);
						// The workbook needs one sheet per normal group for the current servo type
						// plus one more. That extra sheet, at one-based index group count + 1,
						// holds the header.
						if (((int) objectSheets.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, objectSheets, null) < (ParameterListForm.NormalParaGroNum_m[((int) GlobalVariable.ServoType)] + 1)))
						{
							this.listOpenMsgCode.Add(9);
							errorMessage = string.Format(this.strParameterLack + Environment.NewLine + Environment.NewLine + this.strReadFailed);
							return false;
						}
						paraOpen = new object[] {(ParameterListForm.NormalParaGroNum_m[((int) GlobalVariable.ServoType)] + 1)};
						objectInfoSheet = objectSheets.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, objectSheets, paraOpen);
						objectCells = objectInfoSheet.GetType().InvokeMember("Cells", BindingFlags.GetProperty, null, objectInfoSheet, null);
						paraOpen = new object[2];
						// Header cells are addressed one-based from the top-left cell of the info
						// sheet. An empty cell gives a null Value2 and counts as a mismatch,
						// reported as code 4.
						for (int i = 0; (i < this.infoHeader.GetLength(0)); i++)
						{
							for (int j = 0; (j < this.infoHeader[i].Length); j++)
							{
								paraOpen[0] = (i + 1);
								paraOpen[1] = (j + 1);
								objectRange = objectCells.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, objectCells, paraOpen);
								value = objectRange.GetType().InvokeMember("Value2", BindingFlags.GetProperty, null, objectRange, null);
								// Each COM proxy is released as soon as it is no longer needed.
								// The finally block then only has to release whatever was live
								// when an exception or early return happened.
								Marshal.ReleaseComObject(objectRange);
								objectRange = null;
								if (((value == null) || (value.ToString() != this.infoHeader[i][j])))
								{
									this.listOpenMsgCode.Add(4);
									errorMessage = string.Format(this.strHeadetInfoNotMatch + Environment.NewLine + Environment.NewLine + this.strReadFailed);
									return false;
								}
							}
						}
						Marshal.ReleaseComObject(objectCells);
						objectCells = null;
						bool bError = false;
						// Group g is read from sheet g + 1, for the normal group count of the
						// current servo type.
						for (int group = 0; (group < ParameterListForm.NormalParaGroNum_m[((int) GlobalVariable.ServoType)]); group++)
						{
							paraOpen = new object[] {(group + 1)};
							objectSheet = objectSheets.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, objectSheets, paraOpen);
							objectRange = objectSheet.GetType().InvokeMember("UsedRange", BindingFlags.GetProperty, null, objectSheet, null);
							objectRows = objectRange.GetType().InvokeMember("Rows", BindingFlags.GetProperty, null, objectRange, null);
							int numOfRow = ((int) objectRows.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, objectRows, null));
							Marshal.ReleaseComObject(objectRows);
							objectRows = null;
							objectColumn = objectRange.GetType().InvokeMember("Columns", BindingFlags.GetProperty, null, objectRange, null);
							int numOfColumn = ((int) objectColumn.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, objectColumn, null));
							Marshal.ReleaseComObject(objectColumn);
							objectColumn = null;
							Marshal.ReleaseComObject(objectRange);
							objectRange = null;
							int groupParaNum = this.ParameterNumbers[group];
							// The used range needs a title row plus one row per parameter, and at
							// least 7 columns. For example, a group of 20 parameters needs at
							// least 21 rows, and its values are read from C2 to C21.
							if (((numOfRow < (groupParaNum + 1)) || (numOfColumn < 7)))
							{
								this.listOpenMsgCode.Add(9);
								errorMessage = string.Format(this.strParameterLack + Environment.NewLine + Environment.NewLine + this.strReadFailed);
								return false;
							}
							paraOpen = new object[] {"C2", ("C" + (groupParaNum + 1))};
							objectRange = objectSheet.GetType().InvokeMember("Range", BindingFlags.GetProperty, null, objectSheet, paraOpen);
							// A single Value2 call on the multi-cell range returns the whole
							// column as a two-dimensional object array.
							object[,] arrayRange = ((object[,]) objectRange.GetType().InvokeMember("Value2", BindingFlags.GetProperty, null, objectRange, null));
							Marshal.ReleaseComObject(objectRange);
							objectRange = null;
							// The array bounds are read from the array itself instead of being
							// assumed. startRow walks down column iStartColumn.
							int iStartColumn = arrayRange.GetLowerBound(1);
							// i and startRow advance together for every parameter, including
							// reserved ones, so each cell stays aligned with its parameter.
							int i = 0;
							int startRow = arrayRange.GetLowerBound(0);
							for (int j = 0; (j < this.ParameterNumbers[group]); j++)
							{
								ParameterListForm.Parameter parameter;
								bool bReserved = false;
								parameter=new Parameter(group,i);
								// For the SDB servo type, the listed Number values in groups 0 and
								// 2 are treated as reserved. Their staged value is cleared,
								// whatever their range or cell holds.
								if ((GlobalVariable.ServoType == ServoTypes.SDB))
								{
									if ((parameter.Group == 0))
									{
										if (((parameter.Number == 3) || (((parameter.Number >= 7) && (parameter.Number <= 10)) || ((parameter.Number >= 14) && (parameter.Number <= 37)))))
										{
											bReserved = true;
										}
									}
									if ((parameter.Group == 2))
									{
										if (((parameter.Number == 13) || ((parameter.Number >= 27) && (parameter.Number <= 30))))
										{
											bReserved = true;
										}
									}
								}
								string range = (bReserved ? "" : this.Ranges[group][i]);
								if ((range == ""))
								{
									this.tempSettingValues[group][i] = "";
								}
								else
								{
									// A blank cell stages the initial value and records code 11
									// without setting bError, so the load can still succeed. Each
									// such message replaces the previous errorMessage.
									if ((arrayRange[startRow, iStartColumn] == null))
									{
										this.tempSettingValues[group][i] = this.InitialValues[group][i];
										this.listOpenMsgCode.Add(11);
										// A range ending in 'h' marks a hexadecimal parameter, so
										// the substituted value is shown with a "0x" prefix.
										if ((range[(range.Length - 1)] == 'h'))
										{
											errorMessage = string.Format(this.ParameterGroupSymbols[group] + "-" + (i + 1).ToString("D2") + ": " + this.strCellBlankSpace + " (     ==> 0x" + this.InitialValues[group][i] + ")" + Environment.NewLine);
										}
										else
										{
											errorMessage = string.Format(this.ParameterGroupSymbols[group] + "-" + (i + 1).ToString("D2") + ": " + this.strCellBlankSpace + " (     ==> " + this.InitialValues[group][i] + ")" + Environment.NewLine);
										}
									}
									else
									{
										if (!this.SettingValueFromOpenParameterFile(group, i, range, arrayRange[startRow, iStartColumn].ToString()))
										{
											bError = true;
										}
									}
								}
								i++;
								startRow++;
							}
							Marshal.ReleaseComObject(objectSheet);
							objectSheet = null;
						}
						if (bError)
						{
							this.listOpenMsgCode.Add(1);
							errorMessage = Environment.NewLine + string.Format(this.strReadFailed);
						}
						else
						{
							bOpenSuccessful = true;
						}
					}
					catch (Exception ex)
					{
						this.listOpenMsgCode.Add(3);
						errorMessage = string.Format(this.strException + Environment.NewLine + ex.Message + Environment.NewLine + Environment.NewLine + this.strReadFailed);
					}
					finally
					{
						// Every proxy still held is released, whether the block ended normally,
						// returned early or threw.
						if (objectColumn != null)
						{
							Marshal.ReleaseComObject(objectColumn);
							objectColumn = null;
						}
						if (objectRows != null)
						{
							Marshal.ReleaseComObject(objectRows);
							objectRows = null;
						}
						if (objectRange != null)
						{
							Marshal.ReleaseComObject(objectRange);
							objectRange = null;
						}
						if (objectCells != null)
						{
							Marshal.ReleaseComObject(objectCells);
							objectCells = null;
						}
						if (objectInfoSheet != null)
						{
							Marshal.ReleaseComObject(objectInfoSheet);
							objectInfoSheet = null;
						}
						if (objectSheet != null)
						{
							Marshal.ReleaseComObject(objectSheet);
							objectSheet = null;
						}
						if (objectSheets != null)
						{
							Marshal.ReleaseComObject(objectSheets);
							objectSheets = null;
						}
						if (objectBook != null)
						{
							Marshal.ReleaseComObject(objectBook);
							objectBook = null;
						}
						if (workbooks != null)
						{
							Marshal.ReleaseComObject(workbooks);
							workbooks = null;
						}
						if (objectApp != null)
						{
							try
							{
								// UserControl is set to false before Quit so the automation
								// instance is asked to close. The empty catch ensures
								// Marshal.ReleaseComObject still runs if either call fails.
								paraOpen = new object[] {false};
								objectApp.GetType().InvokeMember("UserControl", BindingFlags.SetProperty, null, objectApp, paraOpen);
								objectApp.GetType().InvokeMember("Quit", BindingFlags.InvokeMethod, null, objectApp, null);
							}
							catch
							{
							}
							Marshal.ReleaseComObject(objectApp);
							objectApp = null;
						}
					}
					break;
				}
			  case ".doc":
				{
					object missing = System.Type.Missing;
					object objectApp = null;
					object objectDocs = null;
					object objectDoc = null;
					object objectTables = null;
					object objectTable = null;
					object objectInfoTable = null;
					object objectColumns = null;
					object objectRows = null;
					object objectCell = null;
					object objcetRange = null;
					object[] paraOpen = null;
					string end;
					try
					{
						// A missing Word automation server, or a null instance, reports code 12.
						Type objectApplication = Type.GetTypeFromProgID("Word.Application");
						if ((objectApplication == null))
						{
							this.listOpenMsgCode.Add(12);
							errorMessage = string.Format(this.strWordNotExe + Environment.NewLine + Environment.NewLine + this.strReadFailed);
							return false;
						}
						objectApp = Activator.CreateInstance(objectApplication);
						if ((objectApp == null))
						{
							this.listOpenMsgCode.Add(12);
							errorMessage = string.Format(this.strWordNotExe + Environment.NewLine + Environment.NewLine + this.strReadFailed);
							return false;
						}
						objectDocs = objectApp.GetType().InvokeMember("Documents", BindingFlags.GetProperty, null, objectApp, null);
						// The third argument, true, opens the document read-only, and the twelfth,
						// false, keeps it invisible.
						paraOpen = new object[] {filename, missing, true, missing, missing, missing, missing, missing, missing, missing, missing, false};
						objectDoc = objectDocs.GetType().InvokeMember("Open", BindingFlags.InvokeMethod, null, objectDocs, paraOpen);
						objectTables = objectDoc.GetType().InvokeMember("Tables", BindingFlags.GetProperty, null, objectDoc, null);
						// The document must contain at least two tables: table 2 holds the header
						// and table 1 the values.
						if (((int) objectTables.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, objectTables, null) < 2))
						{
							this.listOpenMsgCode.Add(9);
							errorMessage = string.Format(this.strParameterLack + Environment.NewLine + Environment.NewLine + this.strReadFailed);
							return false;
						}
						objectInfoTable = objectTables.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, objectTables, new object[] {2});
						objectColumns = objectInfoTable.GetType().InvokeMember("Columns", BindingFlags.GetProperty, null, objectInfoTable, null);
						int numOfColumn = ((int) objectColumns.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, objectColumns, null));
						Marshal.ReleaseComObject(objectColumns);
						objectColumns = null;
						objectRows = objectInfoTable.GetType().InvokeMember("Rows", BindingFlags.GetProperty, null, objectInfoTable, null);
						int numOfRow = ((int) objectRows.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, objectRows, null));
						Marshal.ReleaseComObject(objectRows);
						objectRows = null;
						// The info table needs a row before the header rows plus one row per
						// header row, and at least 7 columns; otherwise code 4 is recorded.
						if (((numOfRow < (this.infoHeader.GetLength(0) + 1)) || (numOfColumn < 7)))
						{
							this.listOpenMsgCode.Add(4);
							errorMessage = string.Format(this.strHeadetInfoNotMatch + Environment.NewLine + Environment.NewLine + this.strReadFailed);
							return false;
						}
						// Each cell's Text is cut at the first occurrence of end, then trimmed. If
						// end is not in the text, IndexOf returns -1, Substring throws, and the
						// exception is reported as code 3.
						end = Encoding.ASCII.GetString(new byte[] {0x0D, 0x07});
						paraOpen = new object[2];
						for (int i = 0; (i < this.infoHeader.GetLength(0)); i++)
						{
							for (int j = 0; (j < this.infoHeader[i].Length); j++)
							{
								// Header rows start at table row 2, and columns start at 1.
								paraOpen[0] = (i + 2);
								paraOpen[1] = (j + 1);
								objectCell = objectInfoTable.GetType().InvokeMember("Cell", BindingFlags.InvokeMethod, null, objectInfoTable, paraOpen);
								objcetRange = objectCell.GetType().InvokeMember("Range", BindingFlags.GetProperty, null, objectCell, null);
								string value = ((string) objcetRange.GetType().InvokeMember("Text", BindingFlags.GetProperty, null, objcetRange, null));
								Marshal.ReleaseComObject(objcetRange);
								objcetRange = null;
								Marshal.ReleaseComObject(objectCell);
								objectCell = null;
								value = value.Substring(0, value.IndexOf(end));
								value = value.Trim();
								if ((value != this.infoHeader[i][j]))
								{
									this.listOpenMsgCode.Add(4);
									errorMessage = string.Format(this.strHeadetInfoNotMatch + Environment.NewLine + Environment.NewLine + this.strReadFailed);
									return false;
								}
							}
						}
						bool bError = false;
						objectTable = objectTables.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, objectTables, new object[] {1});
						objectColumns = objectTable.GetType().InvokeMember("Columns", BindingFlags.GetProperty, null, objectTable, null);
						numOfColumn = ((int) objectColumns.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, objectColumns, null));
						Marshal.ReleaseComObject(objectColumns);
						objectColumns = null;
						objectRows = objectTable.GetType().InvokeMember("Rows", BindingFlags.GetProperty, null, objectTable, null);
						numOfRow = ((int) objectRows.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, objectRows, null));
						Marshal.ReleaseComObject(objectRows);
						objectRows = null;
						// Table 1 must have at least normalParameterSum + 4 rows and 7 columns
						// before any value is read.
						if ((numOfRow < (this.normalParameterSum + 4) || (numOfColumn < 7)))
						{
							this.listOpenMsgCode.Add(9);
							errorMessage = string.Format(this.strParameterLack + Environment.NewLine + Environment.NewLine + this.strReadFailed);
							return false;
						}
						paraOpen = new object[2];
						// row is the title row of the current group's block, and the value sits in
						// column 3 at row + 1 + i. For example, a first group of 10 parameters
						// uses rows 2 to 11, the next block's title is row 12, and its first value
						// is row 13.
						int row = 1;
						for (int group = 0; (group < ParameterListForm.NormalParameterGroupNumber); group++)
						{
							for (int i = 0; (i < this.ParameterNumbers[group]); i++)
							{
								string range = this.Ranges[group][i];
								// A parameter with an empty range is cleared without reading its
								// cell, but its row is still counted through ParameterNumbers.
								if ((range == ""))
								{
									this.tempSettingValues[group][i] = "";
								}
								else
								{
									paraOpen[0] = (row + 1 + i);
									paraOpen[1] = 3;
									objectCell = objectTable.GetType().InvokeMember("Cell", BindingFlags.InvokeMethod, null, objectTable, paraOpen);
									objcetRange = objectCell.GetType().InvokeMember("Range", BindingFlags.GetProperty, null, objectCell, null);
									string value = ((string) objcetRange.GetType().InvokeMember("Text", BindingFlags.GetProperty, null, objcetRange, null));
									Marshal.ReleaseComObject(objcetRange);
									objcetRange = null;
									Marshal.ReleaseComObject(objectCell);
									objectCell = null;
									value = value.Substring(0, value.IndexOf(end));
									value = value.Trim();
									// An empty cell stages the initial value and records code 11,
									// exactly as in the Excel reader, and does not fail the load.
									if ((value == ""))
									{
										this.tempSettingValues[group][i] = this.InitialValues[group][i];
										this.listOpenMsgCode.Add(11);
										if ((range[(range.Length - 1)] == 'h'))
										{
											errorMessage = string.Format(this.ParameterGroupSymbols[group] + "-" + (i + 1).ToString("D2") + ": " + this.strCellBlankSpace + " (     ==> 0x" + this.InitialValues[group][i] + ")" + Environment.NewLine);
										}
										else
										{
											errorMessage = string.Format(this.ParameterGroupSymbols[group] + "-" + (i + 1).ToString("D2") + ": " + this.strCellBlankSpace + " (     ==> " + this.InitialValues[group][i] + ")" + Environment.NewLine);
										}
									}
									else
									{
										if (!this.SettingValueFromOpenParameterFile(group, i, range, value))
										{
											bError = true;
										}
									}
								}
							}
							// Each group block takes its parameter count plus one title row.
							row += (this.ParameterNumbers[group] + 1);
						}
						if (bError)
						{
							this.listOpenMsgCode.Add(1);
							errorMessage = Environment.NewLine + string.Format(this.strReadFailed);
						}
						else
						{
							bOpenSuccessful = true;
						}
					}
					catch (Exception ex)
					{
						this.listOpenMsgCode.Add(3);
						errorMessage = string.Format(this.strException + Environment.NewLine + ex.Message + Environment.NewLine + Environment.NewLine + this.strReadFailed);
					}
					finally
					{
						if (objectRows != null)
						{
							Marshal.ReleaseComObject(objectRows);
							objectRows = null;
						}
						if (objectColumns != null)
						{
							Marshal.ReleaseComObject(objectColumns);
							objectColumns = null;
						}
						if (objcetRange != null)
						{
							Marshal.ReleaseComObject(objcetRange);
							objcetRange = null;
						}
						if (objectCell != null)
						{
							Marshal.ReleaseComObject(objectCell);
							objectCell = null;
						}
						if (objectTable != null)
						{
							Marshal.ReleaseComObject(objectTable);
							objectTable = null;
						}
						if (objectInfoTable != null)
						{
							Marshal.ReleaseComObject(objectInfoTable);
							objectInfoTable = null;
						}
						if (objectTables != null)
						{
							Marshal.ReleaseComObject(objectTables);
							objectTables = null;
						}
						if (objectApp != null)
						{
							try
							{
								// Close and Quit both pass 0 as the save option, so nothing is
								// written back. The empty catch keeps the releases below running
								// if either call fails.
								if ((objectDoc != null))
								{
									objectDoc.GetType().InvokeMember("Close", BindingFlags.InvokeMethod, null, objectDoc, new object[] {0, missing, missing});
									Marshal.ReleaseComObject(objectDoc);
									objectDoc = null;
								}
								objectApp.GetType().InvokeMember("Quit", BindingFlags.InvokeMethod, null, objectApp, new object[] {0});
							}
							catch
							{
							}
							// The document and document collection are released even when Close or
							// Quit threw before reaching them.
							if ((objectDoc != null))
							{
								Marshal.ReleaseComObject(objectDoc);
								objectDoc = null;
							}
							if ((objectDocs != null))
							{
								Marshal.ReleaseComObject(objectDocs);
								objectDocs = null;
							}
							Marshal.ReleaseComObject(objectApp);
							objectApp = null;
						}
						if ((objectDoc != null))
						{
							Marshal.ReleaseComObject(objectDoc);
							objectDoc = null;
						}
						if ((objectDocs != null))
						{
							Marshal.ReleaseComObject(objectDocs);
							objectDocs = null;
						}
					}
					break;
				}
			}
			if ((bOpenSuccessful))
			{
				// Values are copied only for the normal groups of the current servo type. The
				// first hidden block is added when bShowHideParameter1 is set, and the second only
				// when both flags are set.
				int cnt=ParameterListForm.NormalParaGroNum_m[((int) GlobalVariable.ServoType)];
				if ((this.bShowHideParameter1))
				{
					cnt+=ParameterListForm.HideParaGroNum1_Matrix[((int) GlobalVariable.ServoType)];
					if ((this.bShowHideParameter2))
					{
						cnt+=ParameterListForm.HideParaGroNum2_Matrix[((int) GlobalVariable.ServoType)];
					}
				}
				for (int i = 0; (i < cnt); i++)
				{
					for (int j = 0; (j < this.ParameterNumbers[i]); j++)
					{
						// tempSettingValues is copied value by value into settingValues, so a
						// failed load never changes the live values.
						this.settingValues[i][j] = this.tempSettingValues[i][j];
					}
				}
			}
			return bOpenSuccessful;
		}
		
	}
}
