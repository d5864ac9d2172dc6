/*
 * Exports the form's parameter tables to a file chosen in a save dialog, in one of four formats
 * picked by the typed extension: a binary .par file of set values, an aligned text listing, an
 * Excel workbook or a Word document. Every format reads the same shared form state: the per-group
 * arrays of symbols, set values, initial values, units, ranges and descriptions, the group symbols
 * and item counts, and the jagged infoHeader rows. Excel and Word are driven by late-bound COM
 * calls through reflection, and each COM object is released as soon as it is written or in a
 * finally block. On success the bare file name is remembered, shown in the window title and
 * offered by the next save dialog. The toolbar save button only calls this method.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Windows.Forms;
using System.Text;
using System.Globalization;
using System.Drawing;
using GalvoNor.Properties;

namespace GalvoNor.FunctionDlg
{
	/// <summary>
	/// ParameterListForm 的摘要描述。
	/// </summary>
	internal partial class ParameterListForm : FunctionForm
	{
		#region Methods
		/// <summary>
		/// Save parameter file.
		/// </summary>
		private bool SaveParameterFile()
		{
			// Asks for a path and writes the parameter list as .par, .txt, .xls or .doc, choosing
			// the format by the typed extension rather than by the filter. Returns true only when
			// the file was written. Cancel, a wrong extension under the .par filter, an unknown
			// extension or any failure returns false.
			using (SaveFileDialog fileDialog = new SaveFileDialog())
			{
				// An empty name means this form has not saved under a name yet, so the dialog
				// starts with a fixed default name. Otherwise it offers the last name, which this
				// method stores without its extension.
				if (parameterFileName == "")
				{
					fileDialog.FileName = "United";
				}
				else
				{
					fileDialog.FileName = parameterFileName;
				}

				// With AddExtension on, a name typed without an extension gets the one of the
				// selected filter, so it still reaches one of the format cases below.
				fileDialog.AddExtension = true;
				// RestoreDirectory puts the process's current directory back after the dialog
				// closes, so browsing here doesn't change relative paths used elsewhere in the
				// program.
				fileDialog.RestoreDirectory = true;
				// Filter indexes are 1-based: 1 is .par, 2 is .xls and 3 is .txt. No filter lists
				// .doc, so the Word export runs only when that extension is typed by hand under
				// the Excel or text filter.
				fileDialog.Filter = "Parameter File (*.par)|*.par|Excel File (*.xls)|*.xls|Text File (*.txt)|*.txt";

				// The folder comes from the user settings and is written back by every accepted
				// save below.
				string destinationDirectory = Settings.Default.SaveParameterFileDirectory;
				// A remembered folder that no longer exists is ignored, and the dialog uses its
				// default instead.
				if (Directory.Exists(destinationDirectory) == true)
				{
					fileDialog.InitialDirectory = destinationDirectory;
				}

				// The remembered filter index is restored so the dialog opens on the file type
				// that was last saved.
				fileDialog.FilterIndex = Settings.Default.SaveParameterFileTypeIndex;
				// Everything below runs only on OK. Cancel falls through to the final return false
				// with no message.
				if (fileDialog.ShowDialog() == DialogResult.OK)
				{
					// GetExtension keeps the leading dot, and lowering the result makes the match
					// case-insensitive, so "List.PAR" still goes to the .par case. A name with no
					// extension gives an empty string, which matches no case.
					string extension = Path.GetExtension(fileDialog.FileName);
					extension = extension.ToLower();

					// Only the .par filter enforces its extension. Under the other filters the
					// typed extension picks the format, and one that matches no case below writes
					// nothing and returns false without a message.
					if (fileDialog.FilterIndex == 1)
					{
						if (extension != ".par")
						{
							// The message at index 21 is shown, and nothing is written. The
							// remembered folder and filter stay unchanged because the settings are
							// stored only after this check.
							MessageBox.Show(this,GlobalVariable.MessageString[21],GlobalVariable.MessageBoxTitle,
								MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
							return false;
						}
					}
					// The folder and filter are remembered before writing starts, so they are kept
					// even if the write fails.
					Settings.Default.SaveParameterFileDirectory = Path.GetDirectoryName(fileDialog.FileName);
					Settings.Default.SaveParameterFileTypeIndex = fileDialog.FilterIndex;
					// Save persists the user settings at once, so the folder and filter choice
					// survives even if the program ends during a long Excel or Word export.
					Settings.Default.Save();

					// title holds the seven column headings in output order: parameter number,
					// symbol, set value, initial value, unit, range and description. The text,
					// Excel and Word exports all index it by column, so its order must match the
					// column layout each of them writes.
					string[] title = new string[7];
					// English uses fixed column titles; any other language takes the localized
					// strings.
					if (GlobalVariable.CurrentLanguage == "en-US")
					{
						title[0] = "Pr.";
						title[1] = "Symbol";
						title[2] = "Value";
						title[3] = "Default";
						title[4] = "Unit";
						title[5] = "Range";
						title[6] = "Description";
					}
					else
					{
						title[0] = strParameter;
						title[1] = strSymbol;
						title[2] = strSetValue;
						title[3] = strInitialValue;
						title[4] = strUnit;
						title[5] = strRange;
						title[6] = strDescription;
					}

					// succeeded is set only as the last step of each format's try block. Any
					// exception, early return or unmatched extension leaves it false, and the
					// success message and title update are skipped.
					bool succeeded = false;
					// The switch goes by the lowered extension, not by FilterIndex, so typing
					// "x.txt" under the Excel filter writes a text file.
					switch (extension)
					{
						case ".par":
							#region Par file
							// Both are declared outside the try so the finally can close whatever
							// was opened before a failure, for example the stream when the writer
							// could not be made.
							FileStream stream = null;
							BinaryWriter writer = null;
							try
							{
								// FileMode.Create truncates an existing file of that name. A
								// failure partway through therefore leaves a partial file in place
								// of the old one.
								stream = new FileStream(fileDialog.FileName,FileMode.Create);
								writer = new BinaryWriter(stream);
								StringBuilder header = new StringBuilder("Synorel Driver");
								header.Append(" ").Append(Assembly.GetExecutingAssembly().GetName().Version.ToString(3));
								// BinaryWriter writes each string with a length prefix. The header
								// is the fixed name plus the version as major.minor.build, e.g.
								// "1.2.3", followed by an empty string.
								writer.Write(header.ToString());
								// An empty string is written as its length prefix alone, a single
								// zero byte. A reader has to read one more string after the header
								// before the values start.
								writer.Write("");

								// Values go out group by group, item by item, with no separators.
								// A reader needs the same group count and per-group item counts to
								// read them back.
								for (int groupIndex = 0; groupIndex < NormalParameterGroupNumber; groupIndex++)
								{
									// settingValues holds text, because the text export assigns
									// its entries to a string. Each value is therefore written
									// length-prefixed like the header: "100" takes four bytes, one
									// length byte and three characters.
									for (int itemIndex = 0; itemIndex < ParameterNumbers[groupIndex]; itemIndex++)
									{
										// settingValues must hold ParameterNumbers[groupIndex]
										// entries for every group.
										writer.Write(settingValues[groupIndex][itemIndex]);
									}
								}
								succeeded = true;
							}
							catch(Exception ex)
							{
								// Any I/O error, such as a locked or read-only file, is shown as
								// its message. Execution then continues past the switch with
								// succeeded still false.
								MessageBox.Show(this,ex.Message,GlobalVariable.MessageBoxTitle,
									MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
							}
							finally
							{
								if (writer != null)
								{
									// Closing the writer also closes the stream, so the Close
									// below has nothing left to do.
									writer.Close();
								}
								if (stream != null)
								{
									stream.Close();
									stream.Dispose();
								}
							}
							#endregion
							break;
						case ".txt":
							#region Txt file
							FileStream fileStream = null;
							StreamWriter streamWriter = null;
							try
							{
								fileStream = new FileStream(fileDialog.FileName,FileMode.Create);
								// A StreamWriter made without an encoding writes UTF-8 without a
								// byte-order mark, so localized titles and descriptions keep their
								// characters.
								streamWriter = new StreamWriter(fileStream);

								// Every line of the text file starts with this five-space prefix,
								// so the whole listing is indented as a block. The column padding
								// below is counted after the prefix.
								string prefix = "     ";
								StringBuilder info = new StringBuilder(prefix);
								// The first line is the servo series from the settings, the word
								// Parameter and the program version. For a series "X" and version
								// 1.2.3 it reads "     X Parameter 1.2.3".
								info.Append(Settings.Default.CurrentServoSeries);
								info.Append(" Parameter");
								info.Append(" ").Append(Assembly.GetExecutingAssembly().GetName().Version.ToString(3));
								streamWriter.WriteLine(info.ToString());
								streamWriter.WriteLine(prefix + "[Header Information]");
								streamWriter.WriteLine(prefix + "===========================================================================================");
								streamWriter.WriteLine(prefix + "This is the Header Information of this file, Don't change this sheet! ");

								StringBuilder sp = new StringBuilder(256);
								// The prompt is read from the ParameterListForm section of the
								// language file. The 256-character buffer bounds its length.
								GlobalVariable.GetPrivateProfileString("ParameterListForm","HeaderInformationPrompt","",
									sp,sp.Capacity,GlobalVariable.LanguageFilePath);
								streamWriter.WriteLine(prefix + sp.ToString());
								sp.Remove(0,sp.Length);

								streamWriter.WriteLine(prefix + "-------------------------------------------------------------------------------------------");
								// GetLength(0) on the jagged array is its row count. Each row may
								// hold its own number of entries, and the inner loop follows that
								// count.
								int rowCount = infoHeader.GetLength(0);
								for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
								{
									streamWriter.Write(prefix);
									// Every column but the last is followed by a comma, and the
									// last one ends the line. Each infoHeader row needs at least
									// one entry, because an empty row gives index -1 here.
									int colIndex2 = infoHeader[rowIndex].Length - 1;
									for (int colIndex = 0; colIndex < colIndex2; colIndex++)
									{
										// PadLeft(10) right-aligns each entry in ten characters.
										// Longer entries are not cut.
										streamWriter.Write(infoHeader[rowIndex][colIndex].PadLeft(10) + ",");
									}
									// For a row with entries "1" and "22", the line is the prefix,
									// then "         1,", then "        22" and a line break.
									streamWriter.Write(infoHeader[rowIndex][colIndex2].PadLeft(10) + Environment.NewLine);
								}
								streamWriter.WriteLine(prefix + "===========================================================================================");
								streamWriter.WriteLine();

								// Each group becomes one block: a heading line of bracketed
								// titles, one line per item, then a blank line. The group count
								// depends on the current servo type, and ParameterNumbers gives
								// each group's item count.
								for (int groupIndex = 0; groupIndex < NormalParaGroNum_m[(int)GlobalVariable.ServoType]; groupIndex++)
								{
									// The range title gets four spaces on each side inside its
									// brackets so it sits over the wider range column.
									streamWriter.WriteLine(prefix + "  [" + title[0] + "]  [" + title[1] + "]  [" + title[2] + "]  [" + title[3] +
										"]  [" + title[4] + "]  [    " + title[5] + "    ]  [" + title[6] + "]");

									for (int itemIndex = 0; itemIndex < ParameterNumbers[groupIndex]; itemIndex++)
									{
										string range = Ranges[groupIndex][itemIndex];
										string setValue;
										string initialValue;
										// An empty range leaves both value columns blank. A range
										// ending in 'h' marks hex text and gets "0x" in front.
										if (range == "")
										{
											setValue = "";
											initialValue = "";
										}
										else if (range[range.Length - 1] == 'h')
										{
											// The stored text is only prefixed and not converted.
											// A set value "1F" under a range ending in 'h' prints
											// as "0x1F".
											setValue = "0x" + settingValues[groupIndex][itemIndex];
											initialValue = "0x" + InitialValues[groupIndex][itemIndex];
										}
										else
										{
											setValue = settingValues[groupIndex][itemIndex];
											initialValue = InitialValues[groupIndex][itemIndex];
										}

										// Column widths differ by language. In en-US the Pr. cell
										// is padded to 7 including its two leading spaces, then
										// symbol 8, value 7, default 9, unit 8 and range 13.
										// Columns stay aligned only while every entry fits its
										// width.
										if (GlobalVariable.CurrentLanguage == "en-US")
										{
											// (itemIndex + 1).ToString("D2") numbers items from 1
											// with two digits, so item index 8 gives "-09".
											streamWriter.WriteLine(prefix + ("  " + ParameterGroupSymbols[groupIndex] + "-" + (itemIndex + 1).ToString("D2")).PadRight(7) +
												"  " + Symbols[groupIndex][itemIndex].PadRight(8) + "  " + setValue.PadLeft(7) + "  " + initialValue.PadLeft(9) +
												"  " + Units[groupIndex][itemIndex].PadRight(8) + "  " + range.PadLeft(13) + "  " + Descriptions[groupIndex][itemIndex]);
										}
										else
										{
											// Outside en-US the widths are Pr. 8, symbol 6, set
											// value 8, initial value 8, unit 8 and range 12. For
											// example, item index 2 of a group with symbol "A"
											// prints as "  A-03" padded to eight characters.
											streamWriter.WriteLine(prefix + ("  " + ParameterGroupSymbols[groupIndex] + "-" + (itemIndex + 1).ToString("D2")).PadRight(8) +
												"  " + Symbols[groupIndex][itemIndex].PadRight(6) + "  " + setValue.PadLeft(8) + "  " + initialValue.PadLeft(8) +
												"  " + Units[groupIndex][itemIndex].PadRight(8) + "  " + range.PadLeft(12) + "  " + Descriptions[groupIndex][itemIndex]);
										}
									}
									// The empty WriteLine gives the blank line that separates one
									// group's block from the next.
									streamWriter.WriteLine("");
								}
								succeeded = true;
							}
							catch (Exception ex)
							{
								MessageBox.Show(this,ex.Message,GlobalVariable.MessageBoxTitle,
									MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
							}
							finally
							{
								// Closing the StreamWriter flushes its buffer to the file, so
								// without this call the last lines could be lost. It also closes
								// fileStream, and the Close below then finds that stream already
								// closed.
								if (streamWriter != null)
								{
									streamWriter.Close();
									streamWriter.Dispose();
								}
								if (fileStream != null)
								{
									fileStream.Close();
									fileStream.Dispose();
								}
							}
							#endregion
							break;
						case ".xls":
							#region xls file
							// Decides in the finally whether Excel is quit or left open.
							bool exceptionOccured = false;
							// Type.Missing is passed for every optional COM argument left to
							// Excel's own default.
							object missing = Type.Missing;
							// Each Excel object is held as a plain object and reached through
							// InvokeMember, so the calls are resolved at run time by name. A wrong
							// member name only shows up as an exception when this case runs.
							Object excelApp = null;
							object workBooks = null;
							object workBook = null;
							object workSheets = null;
							// Holds the group sheets plus the header sheet. Seven slots allow at
							// most six groups, because the loop stores each new sheet at
							// groupIndex + 1.
							object[] workSheet = new object[7];
							Object cells = null;
							object cell = null;
							object font = null;
							object interior = null;
							// dicResult is the argument array for the next InvokeMember call. It
							// is rebuilt or reused between calls, and its length must match the
							// number of arguments the member takes.
							object[] dicResult = null;
							try
							{
								#region Create excel sheet
								// GetTypeFromProgID returns null when no class is registered under
								// that ProgID, for example when Excel is not installed. The
								// message then tells the user, and nothing is written.
								Type objExcelType = Type.GetTypeFromProgID("Excel.Application");
								if (objExcelType == null)
								{
									MessageBox.Show(this,strExcelNotExe,GlobalVariable.MessageBoxTitle,
										MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
									return false;
								}

								// A failure to create the instance throws and goes to the catch. A
								// null result gets the same message as a missing registration.
								excelApp = Activator.CreateInstance(objExcelType);
								if (excelApp == null)
								{
									MessageBox.Show(this,strExcelNotExe,GlobalVariable.MessageBoxTitle,
										MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
									return false;
								}

								dicResult = new object[1];
								dicResult[0] = true;
								// Excel is made visible, and on success it stays running with the
								// new workbook open. Only the failure path in the finally quits
								// it.
								excelApp.GetType().InvokeMember("Visible",BindingFlags.SetProperty,null,excelApp,dicResult);

								workBooks = excelApp.GetType().InvokeMember("Workbooks",BindingFlags.GetProperty,null,excelApp,null);
								dicResult = new object[1];
								dicResult[0] = -4167;
								workBook = workBooks.GetType().InvokeMember("Add",BindingFlags.InvokeMethod,null,workBooks,dicResult);
								// FileInfo takes its snapshot of the path's existence once. That
								// snapshot decides which save call is used here and again after
								// the sheets are filled, even though the file exists by then.
								FileInfo xlsFile = new FileInfo(fileDialog.FileName);
								if (xlsFile.Exists == true)
								{
									workBook.GetType().InvokeMember("Save",BindingFlags.InvokeMethod,null,workBook,null);
								}
								else
								{
									dicResult = new object[12];
									dicResult[0] = fileDialog.FileName;
									dicResult[1] = missing;
									dicResult[2] = missing;
									dicResult[3] = missing;
									dicResult[4] = missing;
									dicResult[5] = missing;
									dicResult[6] = 1;
									dicResult[7] = missing;
									dicResult[8] = missing;
									dicResult[9] = missing;
									dicResult[10] = missing;
									dicResult[11] = missing;

									// SaveAs gets twelve positional arguments: the path first, 1
									// in the seventh slot and Type.Missing elsewhere, so Excel
									// uses its defaults for the rest. This gives the new workbook
									// its file name before any content is added.
									workBook.GetType().InvokeMember("SaveAs",BindingFlags.InvokeMethod,null,workBook,dicResult);
								}
								dicResult = new object[1];
								dicResult[0] = true;
								// Marks the workbook as unchanged so Excel doesn't ask to save it
								// again on close.
								workBook.GetType().InvokeMember("Saved",BindingFlags.SetProperty,null,workBook,dicResult);

								// Worksheets is kept for the whole export because each new sheet
								// is added through it.
								workSheets = workBook.GetType().InvokeMember("Worksheets",BindingFlags.GetProperty,null,workBook,null);
								dicResult = new object[1];
								dicResult[0] = 1;
								// Only the first sheet is fetched here. Each later sheet is added
								// after the previous one inside the loop below.
								workSheet[0] = workSheets.GetType().InvokeMember("Item",BindingFlags.GetProperty,null,workSheets,dicResult);
								if (workSheet[0] == null)
								{
									MessageBox.Show(this,strBuildExcelSheetFailed,GlobalVariable.MessageBoxTitle,
										MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
									// Returning here still runs the finally. No exception was
									// flagged, so Excel is released but left running.
									return false;
								}
								#endregion

								// Each pass relies on the sheet left by the one before. Pass 0
								// uses the sheet fetched above, and every later pass uses the
								// sheet that the previous pass added.
								for (int groupIndex = 0; groupIndex < NormalParaGroNum_m[(int)GlobalVariable.ServoType]; groupIndex++)
								{
									#region Rename excel sheet
									// Sheet names are the group symbol plus "-XX". Excel requires
									// sheet names to be unique, so group symbols must differ.
									workSheet[groupIndex].GetType().InvokeMember("Name",BindingFlags.SetProperty,null,
										workSheet[groupIndex],new Object[] { ParameterGroupSymbols[groupIndex] + "-XX" });

									// Cells is the whole grid of the sheet. Single cells are
									// fetched from it through Item with a 1-based row and column.
									cells = workSheet[groupIndex].GetType().InvokeMember("Cells",BindingFlags.GetProperty,null,workSheet[groupIndex],null);
									// Row 1 gets the seven titles, bold and with a yellow fill, in
									// the same column order as title.
									for (int colIndex = 0; colIndex < 7; colIndex++)
									{
										dicResult = new object[2];
										dicResult[0] = 1;
										dicResult[1] = colIndex + 1;
										cell = cells.GetType().InvokeMember("Item",BindingFlags.GetProperty,null,cells,dicResult);

										dicResult = new object[1];
										dicResult[0] = true;
										font = cell.GetType().InvokeMember("Font",BindingFlags.GetProperty,null,cell,null);
										font.GetType().InvokeMember("Bold",BindingFlags.SetProperty,null,font,dicResult);
										// Only the first slot of dicResult is overwritten for the
										// following property sets, so the array stays one element
										// long.
										dicResult[0] = 3;
										cell.GetType().InvokeMember("HorizontalAlignment",BindingFlags.SetProperty,null,cell,dicResult);

										interior = cell.GetType().InvokeMember("Interior",BindingFlags.GetProperty,null,cell,null);
										// ColorTranslator.ToOle turns the .NET color into the
										// integer form that COM color properties take.
										dicResult[0] = ColorTranslator.ToOle(Color.Yellow);
										interior.GetType().InvokeMember("Color",BindingFlags.SetProperty,null,interior,dicResult);

										dicResult[0] = title[colIndex];
										cell.GetType().InvokeMember("Value2",BindingFlags.SetProperty,null,cell,dicResult);

										// Each cell, font and interior reference is released as
										// soon as it has been written, so COM references don't
										// pile up across the loop.
										Marshal.ReleaseComObject(interior);
										interior = null;
										Marshal.ReleaseComObject(font);
										font = null;
										Marshal.ReleaseComObject(cell);
										cell = null;
									}

									dicResult = new object[2];
									dicResult[0] = 1;
									dicResult[1] = 7;
									cell = cells.GetType().InvokeMember("Item",BindingFlags.GetProperty,null,cells,dicResult);
									// Widens the description column six-fold and the range column
									// two-fold. For example, a default width of 10 becomes 60 for
									// column 7 and 20 for column 6.
									double width = (double)cell.GetType().InvokeMember("ColumnWidth",BindingFlags.GetProperty,null,cell,null);
									dicResult = new object[1];
									dicResult[0] = width * 6;
									cell.GetType().InvokeMember("ColumnWidth",BindingFlags.SetProperty,null,cell,dicResult);
									Marshal.ReleaseComObject(cell);
									cell = null;

									dicResult = new object[2];
									dicResult[0] = 1;
									dicResult[1] = 6;
									cell = cells.GetType().InvokeMember("Item",BindingFlags.GetProperty,null,cells,dicResult);
									width = (double)cell.GetType().InvokeMember("ColumnWidth",BindingFlags.GetProperty,null,cell,null);
									dicResult = new object[1];
									dicResult[0] = width * 2;
									cell.GetType().InvokeMember("ColumnWidth",BindingFlags.SetProperty,null,cell,dicResult);
									Marshal.ReleaseComObject(cell);
									cell = null;
									#endregion

									#region Build excel sheet
									for (int itemIndex = 0; itemIndex < ParameterNumbers[groupIndex]; itemIndex++)
									{
										// reserved marks the reserved SDB items. Their row keeps only the
										// Pr. cell and gets fixed placeholder text as its
										// description.
										bool reserved = false;
										// The reserved test reads Group and Number from a
										// Parameter made from the group and item index, not from
										// the indexes directly. The same lists appear in the Word
										// export, which skips these items.
										Parameter parameter = new Parameter(groupIndex,itemIndex);
										// Only the SDB servo type has reserved items. For any
										// other type every row is written in full.
										if (GlobalVariable.ServoType == ServoTypes.SDB)
										{
											if (parameter.Group == 0)
											{
												// In group 0 the reserved numbers are 3, 7 to 10 and
												// 14 to 37. Number 8 is reserved and Number 11 is
												// not.
												if (parameter.Number == 3 || (parameter.Number >= 7 && parameter.Number <= 10) ||
													(parameter.Number >= 14 && parameter.Number <= 37))
												{
													reserved = true;
												}
											}
											if (parameter.Group == 2)
											{
												if (parameter.Number == 13 || (parameter.Number >= 27 && parameter.Number <= 30))
												{
													reserved = true;
												}
											}
										}

										// Row 1 holds the titles, so item index 0 goes to row 2.
										int excelCurrentRow = (itemIndex + 2);
										dicResult = new object[2];
										dicResult[0] = excelCurrentRow;
										dicResult[1] = 1;
										cell = cells.GetType().InvokeMember("Item",BindingFlags.GetProperty,null,cells,dicResult);
										dicResult = new object[1];
										// The Pr. cell has the same label as in the text export:
										// the group symbol, a dash and the 1-based item number in
										// at least two digits. Item index 11 gives "-12", and
										// numbers of 100 or more print with three digits.
										dicResult[0] = ParameterGroupSymbols[groupIndex] + "-" + (itemIndex + 1).ToString("D2");
										cell.GetType().InvokeMember("Value2",BindingFlags.SetProperty,null,cell,dicResult);
										Marshal.ReleaseComObject(cell);
										cell = null;

										// A reserved row keeps only columns 1 and 7. Symbol, both
										// values, unit and range are left empty.
										if (reserved == false)
										{
											dicResult = new object[2];
											dicResult[0] = excelCurrentRow;
											dicResult[1] = 2;
											cell = cells.GetType().InvokeMember("Item",BindingFlags.GetProperty,null,cells,dicResult);
											dicResult = new object[1];
											dicResult[0] = 3;
											cell.GetType().InvokeMember("HorizontalAlignment",BindingFlags.SetProperty,null,cell,dicResult);
											dicResult[0] = Symbols[groupIndex][itemIndex];
											cell.GetType().InvokeMember("Value2",BindingFlags.SetProperty,null,cell,dicResult);
											Marshal.ReleaseComObject(cell);
											cell = null;

											string range = Ranges[groupIndex][itemIndex];
											dicResult = new object[2];
											dicResult[0] = excelCurrentRow;
											dicResult[1] = 3;
											cell = cells.GetType().InvokeMember("Item",BindingFlags.GetProperty,null,cells,dicResult);
											dicResult = new object[1];
											// Same value rules as the text export: an empty range
											// leaves the cell blank, and a range ending in 'h'
											// writes the value as "0x" text.
											if (range == "")
											{
												dicResult[0] = "";
											}
											else if (range[range.Length - 1] == 'h')
											{
												dicResult[0] = "0x" + settingValues[groupIndex][itemIndex];
											}
											else
											{
												// Decimal values are stored as numbers, so this text
												// must parse as a 32-bit integer. Otherwise the
												// exception ends the export through the catch below,
												// and that path quits Excel.
												dicResult[0] = Convert.ToInt32(settingValues[groupIndex][itemIndex]);
											}
											cell.GetType().InvokeMember("Value2",BindingFlags.SetProperty,null,cell,dicResult);
											Marshal.ReleaseComObject(cell);
											cell = null;

											dicResult = new object[2];
											dicResult[0] = excelCurrentRow;
											dicResult[1] = 4;
											cell = cells.GetType().InvokeMember("Item",BindingFlags.GetProperty,null,cells,dicResult);
											dicResult = new object[1];
											if (range == "")
											{
												dicResult[0] = "";
											}
											else if (range[range.Length - 1] == 'h')
											{
												dicResult[0] = "0x" + InitialValues[groupIndex][itemIndex];
											}
											else
											{
												// The initial value follows the same rule as the set
												// value, so a non-numeric initial value also ends
												// the export through the catch.
												dicResult[0] = Convert.ToInt32(InitialValues[groupIndex][itemIndex]);
											}
											cell.GetType().InvokeMember("Value2",BindingFlags.SetProperty,null,cell,dicResult);
											Marshal.ReleaseComObject(cell);
											cell = null;

											dicResult = new object[2];
											dicResult[0] = excelCurrentRow;
											dicResult[1] = 5;
											cell = cells.GetType().InvokeMember("Item",BindingFlags.GetProperty,null,cells,dicResult);
											dicResult = new object[1];
											dicResult[0] = Units[groupIndex][itemIndex];
											cell.GetType().InvokeMember("Value2",BindingFlags.SetProperty,null,cell,dicResult);
											Marshal.ReleaseComObject(cell);
											cell = null;

											dicResult = new object[2];
											dicResult[0] = excelCurrentRow;
											dicResult[1] = 6;
											cell = cells.GetType().InvokeMember("Item",BindingFlags.GetProperty,null,cells,dicResult);
											dicResult = new object[1];
											// The range column gets the raw range text, trailing
											// 'h' included, while the value columns got the "0x"
											// prefix. This is the only cell written with an
											// explicit culture, zh-TW, passed to InvokeMember.
											dicResult[0] = Ranges[groupIndex][itemIndex];
											cell.GetType().InvokeMember("Value2",BindingFlags.SetProperty,null,cell,dicResult,
												new CultureInfo("zh-TW"));
											Marshal.ReleaseComObject(cell);
											cell = null;
										}

										dicResult = new object[2];
										dicResult[0] = excelCurrentRow;
										dicResult[1] = 7;
										cell = cells.GetType().InvokeMember("Item",BindingFlags.GetProperty,null,cells,dicResult);
										dicResult = new object[1];
										// Reserved items get the fixed placeholder text instead of
										// their description.
										dicResult[0] = (reserved == true) ? "預備" : Descriptions[groupIndex][itemIndex];
										cell.GetType().InvokeMember("Value2",BindingFlags.SetProperty,null,cell,dicResult);
										Marshal.ReleaseComObject(cell);
										cell = null;
									}

									// Cells is released at the end of each group because the next
									// pass fetches the Cells of a different sheet.
									Marshal.ReleaseComObject(cells);
									cells = null;
									#endregion

									dicResult = new object[4];
									dicResult[0] = missing;
									dicResult[1] = workSheet[groupIndex];
									dicResult[2] = missing;
									dicResult[3] = missing;
									// Adds the next sheet after the current one. The sheet added
									// after the last group becomes the header sheet.
									workSheet[groupIndex + 1] = workSheets.GetType().InvokeMember("Add",BindingFlags.InvokeMethod,
										null,workSheets,dicResult);
									if (workSheet[groupIndex + 1] == null)
									{
										MessageBox.Show(this,strBuildExcelSheetFailed,GlobalVariable.MessageBoxTitle,
											MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
										return false;
									}
								}

								#region Rename excel sheet
								// After the loop, the slot indexed by the group count holds the
								// sheet that the last pass added. With four groups, sheets 0 to 3
								// are group sheets and sheet 4 becomes "Header Information".
								workSheet[NormalParaGroNum_m[(int)GlobalVariable.ServoType]].GetType().InvokeMember("Name",BindingFlags.SetProperty,null,
									workSheet[NormalParaGroNum_m[(int)GlobalVariable.ServoType]],new Object[] { "Header Information" });
								cells = workSheet[NormalParaGroNum_m[(int)GlobalVariable.ServoType]].GetType().InvokeMember("Cells",BindingFlags.GetProperty,null,
									workSheet[NormalParaGroNum_m[(int)GlobalVariable.ServoType]],null);

								dicResult = new object[1];
								dicResult[0] = "@";
								// Sets every cell of the header sheet to text format before any
								// values go in. This keeps header values as typed instead of
								// letting Excel turn them into numbers or dates.
								cells.GetType().InvokeMember("NumberFormatLocal",BindingFlags.SetProperty,null,cells,dicResult);

								// infoHeader is copied cell for cell: array row r and column c go
								// to Excel row r + 1 and column c + 1. Unlike the text export, an
								// empty row is fine here because its inner loop simply doesn't
								// run.
								int rowCount = infoHeader.GetLength(0);
								for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
								{
									int colIndex2 = infoHeader[rowIndex].Length;
									for (int colIndex = 0; colIndex < colIndex2; colIndex++)
									{
										dicResult = new object[2];
										dicResult[0] = rowIndex + 1;
										dicResult[1] = colIndex + 1;
										cell = cells.GetType().InvokeMember("Item",BindingFlags.GetProperty,null,cells,dicResult);
										dicResult = new object[1];
										dicResult[0] = infoHeader[rowIndex][colIndex];
										cell.GetType().InvokeMember("Value2",BindingFlags.SetProperty,null,cell,dicResult);
										Marshal.ReleaseComObject(cell);
										cell = null;
									}
								}

								// Column 6 of rows 1–3 is written after the infoHeader grid, so
								// these three texts replace any header value already in those
								// cells.
								dicResult = new object[2];
								dicResult[0] = 1;
								dicResult[1] = 6;
								cell = cells.GetType().InvokeMember("Item",BindingFlags.GetProperty,null,cells,dicResult);
								dicResult = new object[1];
								dicResult[0] = "This is the Header Information of this file, Don't change this sheet!";
								cell.GetType().InvokeMember("Value2",BindingFlags.SetProperty,null,cell,dicResult);
								Marshal.ReleaseComObject(cell);
								cell = null;

								StringBuilder sp = new StringBuilder(256);
								// The same language-file prompt as in the text export goes under
								// the warning, into row 2.
								GlobalVariable.GetPrivateProfileString("ParameterListForm","HeaderInformationPrompt","",
									sp,sp.Capacity,GlobalVariable.LanguageFilePath);

								dicResult = new object[2];
								dicResult[0] = 2;
								dicResult[1] = 6;
								cell = cells.GetType().InvokeMember("Item",BindingFlags.GetProperty,null,cells,dicResult);
								dicResult = new object[1];
								dicResult[0] = sp.ToString();
								cell.GetType().InvokeMember("Value2",BindingFlags.SetProperty,null,cell,dicResult);
								Marshal.ReleaseComObject(cell);
								cell = null;

								dicResult = new object[2];
								dicResult[0] = 3;
								dicResult[1] = 6;
								cell = cells.GetType().InvokeMember("Item",BindingFlags.GetProperty,null,cells,dicResult);
								// Row 3 gets the same series, Parameter and version line that
								// heads the text export and the Word document.
								sp = new StringBuilder(Settings.Default.CurrentServoSeries);
								sp.Append(" Parameter");
								sp.Append(" ").Append(Assembly.GetExecutingAssembly().GetName().Version.ToString(3));
								dicResult = new object[1];
								dicResult[0] = sp.ToString();
								cell.GetType().InvokeMember("Value2",BindingFlags.SetProperty,null,cell,dicResult);
								Marshal.ReleaseComObject(cell);
								cell = null;

								Marshal.ReleaseComObject(cells);
								cells = null;

								// Opens the workbook on the first group sheet rather than on the
								// header sheet.
								workSheet[0].GetType().InvokeMember("Activate",BindingFlags.InvokeMethod,null,workSheet[0],null);
								#endregion

								if (xlsFile.Exists == true)
								{
									dicResult = new object[12];
									dicResult[0] = fileDialog.FileName;
									dicResult[1] = missing;
									dicResult[2] = missing;
									dicResult[3] = missing;
									dicResult[4] = missing;
									dicResult[5] = missing;
									dicResult[6] = 1;
									dicResult[7] = missing;
									dicResult[8] = missing;
									dicResult[9] = missing;
									dicResult[10] = missing;
									dicResult[11] = missing;

									workBook.GetType().InvokeMember("SaveAs",BindingFlags.InvokeMethod,null,workBook,dicResult);
								}
								else
								{
									workBook.GetType().InvokeMember("Save",BindingFlags.InvokeMethod,null,workBook,null);
								}
								dicResult = new object[1];
								dicResult[0] = true;
								workBook.GetType().InvokeMember("Saved",BindingFlags.SetProperty,null,workBook,dicResult);
								succeeded = true;
							}
							catch (Exception ex)
							{
								// Only an exception sets this flag. The early returns above leave
								// it false, so on those paths Excel is released without being
								// quit.
								exceptionOccured = true;
								MessageBox.Show(this,ex.Message,GlobalVariable.MessageBoxTitle,
									MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
							}
							finally
							{
								// Child objects are released before their parents, and each one
								// only if it had been obtained before the failure.
								if (interior != null)
								{
									Marshal.ReleaseComObject(interior);
									interior = null;
								}
								if (font != null)
								{
									Marshal.ReleaseComObject(font);
									font = null;
								}
								if (cell != null)
								{
									Marshal.ReleaseComObject(cell);
									cell = null;
								}
								if (cells != null)
								{
									Marshal.ReleaseComObject(cells);
									cells = null;
								}
								// The whole array is walked, so the header sheet and every slot
								// filled before a failure are released. Unused slots are still
								// null and are skipped.
								for (int index1 = 0; index1 < workSheet.Length; index1++)
								{
									if (workSheet[index1] != null)
									{
										Marshal.ReleaseComObject(workSheet[index1]);
										workSheet[index1] = null;
									}
								}
								if (workSheets != null)
								{
									Marshal.ReleaseComObject(workSheets);
									workSheets = null;
								}
								if (workBook != null)
								{
									Marshal.ReleaseComObject(workBook);
									workBook = null;
								}
								if (workBooks != null)
								{
									Marshal.ReleaseComObject(workBooks);
									workBooks = null;
								}
								if (excelApp != null)
								{
									// Only a failed export closes Excel. Errors while quitting are
									// swallowed so the release below still runs.
									if (exceptionOccured == true)
									{
										//restore excel state
										try
										{
											dicResult = new object[1];
											dicResult[0] = false;
											excelApp.GetType().InvokeMember("UserControl",BindingFlags.SetProperty,null,excelApp,dicResult);
											excelApp.GetType().InvokeMember("Quit",BindingFlags.InvokeMethod,null,excelApp,null);
										}
										catch
										{
										}
									}
									// The release always runs. After a successful export the
									// visible Excel keeps running with the workbook, but this
									// program no longer holds a reference to it.
									Marshal.ReleaseComObject(excelApp);
									excelApp = null;
								}
							}
							#endregion
							break;
						case ".doc":
							#region doc file
							// This flag plays the role of exceptionOccured in the Excel case. Only
							// an exception sets it, and it decides whether the finally closes the
							// document and quits Word.
							bool abnormalOccurd = false;
							object missing2 = Type.Missing;
							// Every Word object used along the way has its own variable, so the
							// finally can release whichever one is still held when something fails
							// midway.
							Object wordApp = null;
							object wordDocuments = null;
							object wordDocument = null;
							object wordTemplates = null;
							object wordContent = null;
							object wordParagraphs = null;
							object wordParagraph = null;
							object wordBookmarks = null;
							object wordBookmark = null;
							object wordTables = null;
							object wordTable = null;
							object headerTable = null;
							object wordRange = null;
							object wordFont = null;
							object wordParagraphFormat = null;
							object wordColumns = null;
							object wordColumn = null;
							object wordCell = null;
							object wordShading = null;

							// temp carries the arguments for calls that take several optional
							// arguments or a bookmark name.
							object[] temp = null;

							try
							{
								// As with Excel, a null type means no Word class is registered
								// under that ProgID, and the message is shown instead of writing a
								// file.
								Type wordType = Type.GetTypeFromProgID("Word.Application");
								if (wordType == null)
								{
									MessageBox.Show(this,strWordNotExe,GlobalVariable.MessageBoxTitle,
										MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
									return false;
								}

								// A null result gets the same message as a missing registration. A
								// failure to create the instance throws and goes to the catch.
								wordApp = Activator.CreateInstance(wordType);
								if (wordApp == null)
								{
									MessageBox.Show(this,strWordNotExe,GlobalVariable.MessageBoxTitle,
										MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
									return false;
								}

								// Word is made visible at once, so the user sees the document
								// being filled, and it stays open after a successful export.
								wordApp.GetType().InvokeMember("Visible",BindingFlags.SetProperty,null,wordApp,new Object[] { true });
								wordDocuments = wordApp.GetType().InvokeMember("Documents",BindingFlags.GetProperty,null,wordApp,null);
								temp = new object[4];
								temp[0] = missing2;
								temp[1] = missing2;
								temp[2] = missing2;
								temp[3] = missing2;
								// Documents.Add with four missing arguments creates a new document
								// using Word's defaults. All content below goes into it.
								wordDocument = wordDocuments.GetType().InvokeMember("Add",BindingFlags.InvokeMethod,null,wordDocuments,temp);
								// Marks the attached template as unchanged so Word doesn't ask to
								// save it when the document closes.
								wordTemplates = wordDocument.GetType().InvokeMember("AttachedTemplate",BindingFlags.GetProperty,null,wordDocument,null);
								wordTemplates.GetType().InvokeMember("Saved",BindingFlags.SetProperty,null,wordTemplates,new Object[] { true });

								// The document is saved to the chosen path before any content is
								// added, so the final Save writes to that file. SaveAs overwrites
								// an existing file; if that throws (the file is locked or
								// read-only), the save fails with its message.
								wordDocument.GetType().InvokeMember("SaveAs",BindingFlags.InvokeMethod,null,wordDocument,
									new Object[] { fileDialog.FileName,missing2,missing2,missing2,missing2,
					missing2,missing2,missing2,missing2,missing2,missing2,
					missing2,missing2,missing2,missing2,missing2 });
								wordDocument.GetType().InvokeMember("Saved",BindingFlags.SetProperty,null,wordDocument,new Object[] { true });

								wordContent = wordDocument.GetType().InvokeMember("Content",BindingFlags.GetProperty,null,wordDocument,null);
								wordParagraphs = wordContent.GetType().InvokeMember("Paragraphs",BindingFlags.GetProperty,null,wordContent,null);
								// The first paragraph is the document title: bold, 24 point, 16
								// points of space after it, with the series, Parameter and version
								// line as its text.
								wordParagraph = wordParagraphs.GetType().InvokeMember("Add",BindingFlags.InvokeMethod,null,wordParagraphs,
									new Object[] { missing2 });
								wordRange = wordParagraph.GetType().InvokeMember("Range",BindingFlags.GetProperty,null,wordParagraph,null);
								wordFont = wordRange.GetType().InvokeMember("Font",BindingFlags.GetProperty,null,wordRange,null);
								wordFont.GetType().InvokeMember("Bold",BindingFlags.SetProperty,null,wordFont,new Object[] { 1 });
								wordFont.GetType().InvokeMember("Size",BindingFlags.SetProperty,null,wordFont,new Object[] { 24f });
								wordParagraphFormat = wordParagraph.GetType().InvokeMember("Format",BindingFlags.GetProperty,null,wordParagraph,null);
								wordParagraphFormat.GetType().InvokeMember("SpaceAfter",BindingFlags.SetProperty,null,wordParagraphFormat,new Object[] { 16f });

								StringBuilder tt = new StringBuilder(Settings.Default.CurrentServoSeries);
								tt.Append(" Parameter");
								tt.Append(" ").Append(Assembly.GetExecutingAssembly().GetName().Version.ToString(3));
								wordRange.GetType().InvokeMember("Text",BindingFlags.SetProperty,null,wordRange,new Object[] { tt.ToString() });
								wordParagraphFormat = wordRange.GetType().InvokeMember("ParagraphFormat",BindingFlags.GetProperty,null,wordRange,null);
								wordParagraphFormat.GetType().InvokeMember("Alignment",BindingFlags.SetProperty,null,wordParagraphFormat,new Object[] { 1 });
								// The title's objects are released child first before the table is
								// built. After this only the document-level objects stay held.
								Marshal.ReleaseComObject(wordParagraphFormat);
								wordParagraphFormat = null;
								Marshal.ReleaseComObject(wordFont);
								wordFont = null;
								Marshal.ReleaseComObject(wordRange);
								wordRange = null;
								Marshal.ReleaseComObject(wordParagraph);
								wordParagraph = null;
								Marshal.ReleaseComObject(wordParagraphs);
								wordParagraphs = null;
								Marshal.ReleaseComObject(wordContent);
								wordContent = null;

								// Bookmarks and Tables stay held until the header table has been
								// added near the end.
								wordBookmarks = wordDocument.GetType().InvokeMember("Bookmarks",BindingFlags.GetProperty,null,wordDocument,null);
								wordTables = wordDocument.GetType().InvokeMember("Tables",BindingFlags.GetProperty,null,wordDocument,null);
								temp = new object[1];
								// "\endofdoc" is Word's built-in bookmark for the end of the
								// document. Anything inserted at its range goes after the existing
								// content.
								temp[0] = "\\endofdoc";
								wordBookmark = wordBookmarks.GetType().InvokeMember("Item",BindingFlags.InvokeMethod,null,wordBookmarks, temp);
								wordRange = wordBookmark.GetType().InvokeMember("Range",BindingFlags.GetProperty,null,wordBookmark,null);

								// normalParameterSum is the total item count over all groups. For
								// a type other than SDB with 40 items in three groups, the table
								// gets 40 + 3 = 43 rows.
								int tableRows = normalParameterSum;
								if (GlobalVariable.ServoType == ServoTypes.SDB)
								{
									// Thirty-four is the number of SDB items the row loop below
									// skips: 1 + 4 + 24 in group 0 (3, 7–10, 14–37) and 1 + 4 in
									// group 2 (13, 27–30). This number and those two lists must
									// change together, or the table ends with blank rows or runs
									// out of rows.
									tableRows -= 34;
								}
								// Each group also gets one row of its own for the column titles.
								tableRows += NormalParameterGroupNumber;
								// Tables.Add is given the end-of-document range, the row count,
								// seven columns and two missing formatting arguments. The table
								// therefore lands after the title paragraph.
								wordTables.GetType().InvokeMember("Add",BindingFlags.InvokeMethod,null,wordTables,
									new Object[] { wordRange,tableRows,7,missing2,missing2 });
								Marshal.ReleaseComObject(wordRange);
								wordRange = null;
								Marshal.ReleaseComObject(wordBookmark);
								wordBookmark = null;

								// The parameter table is the first table in the new document. The
								// header table added later is item 2.
								wordTable = wordTables.GetType().InvokeMember("Item",BindingFlags.InvokeMethod,null,wordTables,new Object[] { 1 });
								wordColumns = wordTable.GetType().InvokeMember("Columns",BindingFlags.GetProperty,null,wordTable,null);
								int colCount = 7;
								// width is a float because each column's Width is cast to float in
								// the loop. If that cast fails, the catch skips the column.
								float width = 0;
								// Adds up the default widths of all seven columns. A column whose
								// width can't be read is skipped, which leaves the total short by
								// that amount.
								for (int index1 = 1; index1 <= colCount; index1++)
								{
									try
									{
										wordColumn = wordColumns.GetType().InvokeMember("Item",BindingFlags.InvokeMethod,
											null,wordColumns,new Object[] { index1 });
										width += (float)wordColumn.GetType().InvokeMember("Width",BindingFlags.GetProperty,null,wordColumn,null);
										Marshal.ReleaseComObject(wordColumn);
										wordColumn = null;
									}
									catch (Exception ex)
									{
										ex.ToString();
									}
								}
								// From here columns 1 to 6 get fixed widths in points, and column
								// 7 gets the remainder. A summed default width of 450 leaves 200
								// for column 7.
								wordColumn = wordColumns.GetType().InvokeMember("Item",BindingFlags.InvokeMethod,null,wordColumns,new Object[] { 1 });
								wordColumn.GetType().InvokeMember("Width",BindingFlags.SetProperty,null,wordColumn,new Object[] { 30f });
								Marshal.ReleaseComObject(wordColumn);
								wordColumn = null;
								wordColumn = wordColumns.GetType().InvokeMember("Item",BindingFlags.InvokeMethod,null,wordColumns,new Object[] { 2 });
								wordColumn.GetType().InvokeMember("Width",BindingFlags.SetProperty,null,wordColumn,new Object[] { 40f });
								Marshal.ReleaseComObject(wordColumn);
								wordColumn = null;
								wordColumn = wordColumns.GetType().InvokeMember("Item",BindingFlags.InvokeMethod,null,wordColumns,new Object[] { 3 });
								wordColumn.GetType().InvokeMember("Width",BindingFlags.SetProperty,null,wordColumn,new Object[] { 40f });
								Marshal.ReleaseComObject(wordColumn);
								wordColumn = null;
								wordColumn = wordColumns.GetType().InvokeMember("Item",BindingFlags.InvokeMethod,null,wordColumns,new Object[] { 4 });
								wordColumn.GetType().InvokeMember("Width",BindingFlags.SetProperty,null,wordColumn,new Object[] { 40f });
								Marshal.ReleaseComObject(wordColumn);
								wordColumn = null;
								wordColumn = wordColumns.GetType().InvokeMember("Item",BindingFlags.InvokeMethod,null,wordColumns,new Object[] { 5 });
								wordColumn.GetType().InvokeMember("Width",BindingFlags.SetProperty,null,wordColumn,new Object[] { 40f });
								Marshal.ReleaseComObject(wordColumn);
								wordColumn = null;
								wordColumn = wordColumns.GetType().InvokeMember("Item",BindingFlags.InvokeMethod,null,wordColumns,new Object[] { 6 });
								wordColumn.GetType().InvokeMember("Width",BindingFlags.SetProperty,null,wordColumn,new Object[] { 60f });
								Marshal.ReleaseComObject(wordColumn);
								wordColumn = null;
								wordColumn = wordColumns.GetType().InvokeMember("Item",BindingFlags.InvokeMethod,null,wordColumns,new Object[] { 7 });
								// The first six columns are fixed at 30 + 40 + 40 + 40 + 40 + 60 =
								// 250 points. The description column takes whatever is left of the
								// summed default width, so the table keeps its overall width.
								wordColumn.GetType().InvokeMember("Width",BindingFlags.SetProperty,null,wordColumn,new Object[] { width - 250 });
								Marshal.ReleaseComObject(wordColumn);
								wordColumn = null;
								Marshal.ReleaseComObject(wordColumns);
								wordColumns = null;

								// rowIndex is the title row of the current group and currentRow is
								// the last row written. Each title row takes one row, and each
								// non-reserved item takes the next one.
								int rowIndex = 1;
								int currentRow = 0;
								for (int k = 0; k < NormalParameterGroupNumber; k++)
								{
									// Moves currentRow onto this group's title row, so the group's
									// first item lands on the row after it.
									currentRow++;
									// The group's title row is formatted bold, 10 point, centred
									// and shaded, and then filled with the seven titles in column
									// order.
									for (int index1 = 1; index1 <= colCount; index1++)
									{
										wordCell = wordTable.GetType().InvokeMember("Cell",BindingFlags.InvokeMethod,null,wordTable,
											new Object[] { rowIndex,index1 });
										wordRange = wordCell.GetType().InvokeMember("Range",BindingFlags.GetProperty,null,wordCell,null);
										wordFont = wordRange.GetType().InvokeMember("Font",BindingFlags.GetProperty,null,wordRange,null);
										wordFont.GetType().InvokeMember("Bold",BindingFlags.SetProperty,null,wordFont,new Object[] { 1 });
										wordFont.GetType().InvokeMember("Size",BindingFlags.SetProperty,null,wordFont,new Object[] { 10f });
										wordParagraphFormat = wordRange.GetType().InvokeMember("ParagraphFormat",BindingFlags.GetProperty,null,wordRange,null);
										wordParagraphFormat.GetType().InvokeMember("Alignment",BindingFlags.SetProperty,null,wordParagraphFormat,new Object[] { 1 });
										wordShading = wordRange.GetType().InvokeMember("Shading",BindingFlags.GetProperty,null,wordRange,null);
										wordShading.GetType().InvokeMember("BackgroundPatternColor",BindingFlags.SetProperty,null,wordShading,new Object[] { 14737632 });
										wordRange.GetType().InvokeMember("Text",BindingFlags.SetProperty,null,wordRange,new Object[] { title[index1 - 1] });
										Marshal.ReleaseComObject(wordShading);
										wordShading = null;
										Marshal.ReleaseComObject(wordParagraphFormat);
										wordParagraphFormat = null;
										Marshal.ReleaseComObject(wordFont);
										wordFont = null;
										Marshal.ReleaseComObject(wordRange);
										wordRange = null;
										Marshal.ReleaseComObject(wordCell);
										wordCell = null;
									}
									wordCell = wordTable.GetType().InvokeMember("Cell",BindingFlags.InvokeMethod,null,wordTable,
										new Object[] { rowIndex,1 });
									wordRange = wordCell.GetType().InvokeMember("Range",BindingFlags.GetProperty,null,wordCell,null);
									wordRange.GetType().InvokeMember("Select",BindingFlags.InvokeMethod,null,wordRange,null);
									Marshal.ReleaseComObject(wordRange);
									wordRange = null;
									Marshal.ReleaseComObject(wordCell);
									wordCell = null;
									int index3 = 0;
									// index2 only counts ParameterNumbers[k] passes. The row
									// actually written is currentRow, which does not advance for
									// reserved items. index3 is the item's position within the
									// group.
									for (int rowMax = rowIndex + ParameterNumbers[k],index2 = rowIndex + 1;index2<=rowMax;index2++)
									{
										// The reserved lists here must stay equal to the ones in
										// the Excel export and to the count of 34 subtracted
										// above, or the two exports disagree and the table size no
										// longer fits.
										Parameter parameter = new Parameter(k,index3);
										if (GlobalVariable.ServoType == ServoTypes.SDB)
										{
											if (parameter.Group == 0)
											{
												if (parameter.Number == 3 || (parameter.Number >= 7 && parameter.Number <= 10) ||
													(parameter.Number >= 14 && parameter.Number <= 37))
												{
													// Reserved SDB items get no row at all in the Word
													// table. In the Excel sheet they keep their row and
													// get placeholder text instead.
													index3++;
													continue;
												}
											}
											if (parameter.Group == 2)
											{
												if (parameter.Number == 13 || (parameter.Number >= 27 && parameter.Number <= 30))
												{
													index3++;
													continue;
												}
											}
										}

										// currentRow advances only here, after the reserved check.
										// With the title on row 1 and the fourth item reserved,
										// items one to three go on rows 2 to 4 and the fifth item
										// goes on row 5.
										currentRow++;
										wordCell = wordTable.GetType().InvokeMember("Cell",BindingFlags.InvokeMethod,null,wordTable,
											new Object[] { currentRow,1 });
										wordRange = wordCell.GetType().InvokeMember("Range",BindingFlags.GetProperty,null,wordCell,null);
										wordFont = wordRange.GetType().InvokeMember("Font",BindingFlags.GetProperty,null,wordRange,null);
										wordFont.GetType().InvokeMember("Size",BindingFlags.SetProperty,null,wordFont,new Object[] { 10f });
										wordParagraphFormat = wordRange.GetType().InvokeMember("ParagraphFormat",BindingFlags.GetProperty,null,wordRange,null);
										wordParagraphFormat.GetType().InvokeMember("Alignment",BindingFlags.SetProperty,null,wordParagraphFormat,new Object[] { 0 });
										// The label uses index3, the item's place within the whole
										// group, so a skipped item leaves a gap in the numbering,
										// such as "-03" followed by "-05".
										wordRange.GetType().InvokeMember("Text",BindingFlags.SetProperty,null,wordRange,
											new Object[] { ParameterGroupSymbols[k] + "-" + (index3 + 1).ToString("D2") });
										Marshal.ReleaseComObject(wordParagraphFormat);
										wordParagraphFormat = null;
										Marshal.ReleaseComObject(wordFont);
										wordFont = null;
										Marshal.ReleaseComObject(wordRange);
										wordRange = null;
										Marshal.ReleaseComObject(wordCell);
										wordCell = null;

										string range = Ranges[k][index3];
										// Items with an empty range get only the Pr. and
										// description cells. Symbol, values, unit and range stay
										// blank.
										if (range != "")
										{
											// A range ending in 'h' marks a value held as hex
											// text, so both values get a "0x" prefix.
											bool b = (range[range.Length - 1] == 'h') ? true : false;
											wordCell = wordTable.GetType().InvokeMember("Cell",BindingFlags.InvokeMethod,null,wordTable,
												new Object[] { currentRow,2 });
											wordRange = wordCell.GetType().InvokeMember("Range",BindingFlags.GetProperty,null,wordCell,null);
											wordFont = wordRange.GetType().InvokeMember("Font",BindingFlags.GetProperty,null,wordRange,null);
											wordFont.GetType().InvokeMember("Size",BindingFlags.SetProperty,null,wordFont,new Object[] { 10f });
											wordParagraphFormat = wordRange.GetType().InvokeMember("ParagraphFormat",BindingFlags.GetProperty,null,wordRange,null);
											wordParagraphFormat.GetType().InvokeMember("Alignment",BindingFlags.SetProperty,null,wordParagraphFormat,new Object[] { 1 });
											wordRange.GetType().InvokeMember("Text",BindingFlags.SetProperty,null,wordRange,new Object[] { Symbols[k][index3] });
											Marshal.ReleaseComObject(wordParagraphFormat);
											wordParagraphFormat = null;
											Marshal.ReleaseComObject(wordFont);
											wordFont = null;
											Marshal.ReleaseComObject(wordRange);
											wordRange = null;
											Marshal.ReleaseComObject(wordCell);
											wordCell = null;

											wordCell = wordTable.GetType().InvokeMember("Cell",BindingFlags.InvokeMethod,null,wordTable,
												new Object[] { currentRow,3 });
											wordRange = wordCell.GetType().InvokeMember("Range",BindingFlags.GetProperty,null,wordCell,null);
											wordFont = wordRange.GetType().InvokeMember("Font",BindingFlags.GetProperty,null,wordRange,null);
											wordFont.GetType().InvokeMember("Size",BindingFlags.SetProperty,null,wordFont,new Object[] { 10f });
											wordParagraphFormat = wordRange.GetType().InvokeMember("ParagraphFormat",BindingFlags.GetProperty,null,wordRange,null);
											wordParagraphFormat.GetType().InvokeMember("Alignment",BindingFlags.SetProperty,null,wordParagraphFormat,new Object[] { 2 });
											// The hex prefix applies to both value cells. The
											// range cell below gets the range text unchanged, with
											// its trailing 'h'.
											if (b == true)
											{
												wordRange.GetType().InvokeMember("Text",BindingFlags.SetProperty,
													null,wordRange,new Object[] { "0x" + settingValues[k][index3] });
											}
											else
											{
												// The value goes in as text here, so unlike in the
												// Excel export a non-numeric value is written as it
												// is instead of ending the export.
												wordRange.GetType().InvokeMember("Text",BindingFlags.SetProperty,
													null,wordRange,new Object[] { settingValues[k][index3] });
											}
											Marshal.ReleaseComObject(wordParagraphFormat);
											wordParagraphFormat = null;
											Marshal.ReleaseComObject(wordFont);
											wordFont = null;
											Marshal.ReleaseComObject(wordRange);
											wordRange = null;
											Marshal.ReleaseComObject(wordCell);
											wordCell = null;

											wordCell = wordTable.GetType().InvokeMember("Cell",BindingFlags.InvokeMethod,null,wordTable,
												new Object[] { currentRow,4 });
											wordRange = wordCell.GetType().InvokeMember("Range",BindingFlags.GetProperty,null,wordCell,null);
											wordFont = wordRange.GetType().InvokeMember("Font",BindingFlags.GetProperty,null,wordRange,null);
											wordFont.GetType().InvokeMember("Size",BindingFlags.SetProperty,null,wordFont,new Object[] { 10f });
											wordParagraphFormat = wordRange.GetType().InvokeMember("ParagraphFormat",BindingFlags.GetProperty,null,wordRange,null);
											wordParagraphFormat.GetType().InvokeMember("Alignment",BindingFlags.SetProperty,null,wordParagraphFormat,new Object[] { 2 });
											if (b == true)
											{
												wordRange.GetType().InvokeMember("Text",BindingFlags.SetProperty,
													null,wordRange,new Object[] { "0x" + InitialValues[k][index3] });
											}
											else
											{
												wordRange.GetType().InvokeMember("Text",BindingFlags.SetProperty,
													null,wordRange,new Object[] { InitialValues[k][index3] });
											}
											Marshal.ReleaseComObject(wordParagraphFormat);
											wordParagraphFormat = null;
											Marshal.ReleaseComObject(wordFont);
											wordFont = null;
											Marshal.ReleaseComObject(wordRange);
											wordRange = null;
											Marshal.ReleaseComObject(wordCell);
											wordCell = null;

											wordCell = wordTable.GetType().InvokeMember("Cell",BindingFlags.InvokeMethod,null,wordTable,
												new Object[] { currentRow,5 });
											wordRange = wordCell.GetType().InvokeMember("Range",BindingFlags.GetProperty,null,wordCell,null);
											wordFont = wordRange.GetType().InvokeMember("Font",BindingFlags.GetProperty,null,wordRange,null);
											wordFont.GetType().InvokeMember("Size",BindingFlags.SetProperty,null,wordFont,new Object[] { 10f });
											wordParagraphFormat = wordRange.GetType().InvokeMember("ParagraphFormat",BindingFlags.GetProperty,null,wordRange,null);
											wordParagraphFormat.GetType().InvokeMember("Alignment",BindingFlags.SetProperty,null,wordParagraphFormat,new Object[] { 2 });
											wordRange.GetType().InvokeMember("Text",BindingFlags.SetProperty,null,wordRange,new Object[] { Units[k][index3] });
											Marshal.ReleaseComObject(wordParagraphFormat);
											wordParagraphFormat = null;
											Marshal.ReleaseComObject(wordFont);
											wordFont = null;
											Marshal.ReleaseComObject(wordRange);
											wordRange = null;
											Marshal.ReleaseComObject(wordCell);
											wordCell = null;

											wordCell = wordTable.GetType().InvokeMember("Cell",BindingFlags.InvokeMethod,null,wordTable,
												new Object[] { currentRow,6 });
											wordRange = wordCell.GetType().InvokeMember("Range",BindingFlags.GetProperty,null,wordCell,null);
											wordFont = wordRange.GetType().InvokeMember("Font",BindingFlags.GetProperty,null,wordRange,null);
											wordFont.GetType().InvokeMember("Size",BindingFlags.SetProperty,null,wordFont,new Object[] { 10f });
											wordParagraphFormat = wordRange.GetType().InvokeMember("ParagraphFormat",BindingFlags.GetProperty,null,wordRange,null);
											wordParagraphFormat.GetType().InvokeMember("Alignment",BindingFlags.SetProperty,null,wordParagraphFormat,new Object[] { 2 });
											wordRange.GetType().InvokeMember("Text",BindingFlags.SetProperty,null,wordRange,new Object[] { range });
											Marshal.ReleaseComObject(wordParagraphFormat);
											wordParagraphFormat = null;
											Marshal.ReleaseComObject(wordFont);
											wordFont = null;
											Marshal.ReleaseComObject(wordRange);
											wordRange = null;
											Marshal.ReleaseComObject(wordCell);
											wordCell = null;
										}

										// The description cell is written for every non-reserved
										// item, also when the range is empty and the middle
										// columns stay blank.
										wordCell = wordTable.GetType().InvokeMember("Cell",BindingFlags.InvokeMethod,null,wordTable,
											new Object[] { currentRow,7 });
										wordRange = wordCell.GetType().InvokeMember("Range",BindingFlags.GetProperty,null,wordCell,null);
										wordFont = wordRange.GetType().InvokeMember("Font",BindingFlags.GetProperty,null,wordRange,null);
										wordFont.GetType().InvokeMember("Size",BindingFlags.SetProperty,null,wordFont,new Object[] { 10f });
										wordParagraphFormat = wordRange.GetType().InvokeMember("ParagraphFormat",BindingFlags.GetProperty,null,wordRange,null);
										wordParagraphFormat.GetType().InvokeMember("Alignment",BindingFlags.SetProperty,null,wordParagraphFormat,new Object[] { 0 });
										wordRange.GetType().InvokeMember("Text",BindingFlags.SetProperty,null,wordRange,new Object[] { Descriptions[k][index3] });
										Marshal.ReleaseComObject(wordParagraphFormat);
										wordParagraphFormat = null;
										Marshal.ReleaseComObject(wordFont);
										wordFont = null;
										Marshal.ReleaseComObject(wordRange);
										wordRange = null;
										Marshal.ReleaseComObject(wordCell);
										wordCell = null;
										// index3 advances on both paths, written and skipped, so
										// it always matches the number of passes made within the
										// group.
										index3++;
									}
									// The next group's title row follows the last item row. For
									// example, a title on row 1 with five items on rows 2–6 puts
									// the next title on row 7.
									rowIndex = currentRow + 1;
								}

								// The end bookmark is fetched again because the end of the
								// document has moved past the parameter table.
								temp = new object[1];
								temp[0] = "\\endofdoc";
								wordBookmark = wordBookmarks.GetType().InvokeMember("Item",BindingFlags.InvokeMethod,null,wordBookmarks,temp);
								wordRange = wordBookmark.GetType().InvokeMember("Range",BindingFlags.GetProperty,null,wordBookmark,null);
								// The "Header Information" heading is added as a new paragraph at
								// the end, after the parameter table.
								wordRange.GetType().InvokeMember("Select",BindingFlags.InvokeMethod,null,wordRange,null);
								wordContent = wordDocument.GetType().InvokeMember("Content",BindingFlags.GetProperty,null,wordDocument,null);
								wordParagraphs = wordContent.GetType().InvokeMember("Paragraphs",BindingFlags.GetProperty,null,wordContent,null);
								// Paragraphs.Add with the end range inserts the new paragraph
								// there, and that paragraph's range then takes the heading text.
								wordParagraph = wordParagraphs.GetType().InvokeMember("Add",BindingFlags.InvokeMethod,
									null,wordParagraphs,new Object[] { wordRange });
								Marshal.ReleaseComObject(wordRange);
								wordRange = null;
								Marshal.ReleaseComObject(wordBookmark);
								wordBookmark = null;

								wordRange = wordParagraph.GetType().InvokeMember("Range",BindingFlags.GetProperty,null,wordParagraph,null);
								wordFont = wordRange.GetType().InvokeMember("Font",BindingFlags.GetProperty,null,wordRange,null);
								wordFont.GetType().InvokeMember("Bold",BindingFlags.SetProperty,null,wordFont,new Object[] { 1 });
								wordFont.GetType().InvokeMember("Size",BindingFlags.SetProperty,null,wordFont,new Object[] { 24f });
								wordParagraphFormat = wordParagraph.GetType().InvokeMember("Format",BindingFlags.GetProperty,null,wordParagraph,null);
								wordParagraphFormat.GetType().InvokeMember("SpaceAfter",BindingFlags.SetProperty,null,wordParagraphFormat,new Object[] { 16f });
								wordRange.GetType().InvokeMember("Text",BindingFlags.SetProperty,null,wordRange,new Object[] { "Header Information" });
								wordParagraphFormat = wordRange.GetType().InvokeMember("ParagraphFormat",BindingFlags.GetProperty,null,wordRange,null);
								wordParagraphFormat.GetType().InvokeMember("Alignment",BindingFlags.SetProperty,null,wordParagraphFormat,new Object[] { 1 });
								Marshal.ReleaseComObject(wordParagraphFormat);
								wordParagraphFormat = null;
								Marshal.ReleaseComObject(wordFont);
								wordFont = null;
								Marshal.ReleaseComObject(wordRange);
								wordRange = null;
								Marshal.ReleaseComObject(wordParagraph);
								wordParagraph = null;
								Marshal.ReleaseComObject(wordParagraphs);
								wordParagraphs = null;
								Marshal.ReleaseComObject(wordContent);
								wordContent = null;

								temp = new object[1];
								temp[0] = "\\endofdoc";
								wordBookmark = wordBookmarks.GetType().InvokeMember("Item",BindingFlags.InvokeMethod,null,wordBookmarks,temp);
								wordRange = wordBookmark.GetType().InvokeMember("Range",BindingFlags.GetProperty,null,wordBookmark,null);
								// The header table gets one row more than infoHeader has. Row 1
								// holds the warning and the prompt, and infoHeader row r goes to
								// table row r + 2.
								wordTables.GetType().InvokeMember("Add",BindingFlags.InvokeMethod,null,wordTables,
									new Object[] { wordRange,infoHeader.GetLength(0) + 1,7,missing2,missing2 });
								// Item 2 is this header table, because the parameter table was the
								// only table in the document before it.
								headerTable = wordTables.GetType().InvokeMember("Item",BindingFlags.InvokeMethod,null,wordTables,new Object[] { 2 });
								Marshal.ReleaseComObject(wordRange);
								wordRange = null;
								Marshal.ReleaseComObject(wordBookmark);
								wordBookmark = null;
								// Bookmarks is released here because nothing later inserts at the
								// end of the document.
								Marshal.ReleaseComObject(wordBookmarks);
								wordBookmarks = null;

								// The header table's total width is summed from its own columns
								// rather than reusing the parameter table's total.
								wordColumns = headerTable.GetType().InvokeMember("Columns",BindingFlags.GetProperty,null,headerTable,null);
								// Same width scheme as the parameter table: 250 points fixed
								// across the first six columns, and the rest goes to column 7.
								colCount = 7;
								width = 0;
								for (int index1 = 1; index1 <= colCount; index1++)
								{
									try
									{
										wordColumn = wordColumns.GetType().InvokeMember("Item",BindingFlags.InvokeMethod,
											null,wordColumns,new Object[] { index1 });
										width += (float)wordColumn.GetType().InvokeMember("Width",BindingFlags.GetProperty,null,wordColumn,null);
										Marshal.ReleaseComObject(wordColumn);
										wordColumn = null;
									}
									catch (Exception ex)
									{
										ex.ToString();
									}
								}
								wordColumn = wordColumns.GetType().InvokeMember("Item",BindingFlags.InvokeMethod,null,wordColumns,new Object[] { 1 });
								wordColumn.GetType().InvokeMember("Width",BindingFlags.SetProperty,null,wordColumn,new Object[] { 30f });
								Marshal.ReleaseComObject(wordColumn);
								wordColumn = null;
								wordColumn = wordColumns.GetType().InvokeMember("Item",BindingFlags.InvokeMethod,null,wordColumns,new Object[] { 2 });
								wordColumn.GetType().InvokeMember("Width",BindingFlags.SetProperty,null,wordColumn,new Object[] { 40f });
								Marshal.ReleaseComObject(wordColumn);
								wordColumn = null;
								wordColumn = wordColumns.GetType().InvokeMember("Item",BindingFlags.InvokeMethod,null,wordColumns,new Object[] { 3 });
								wordColumn.GetType().InvokeMember("Width",BindingFlags.SetProperty,null,wordColumn,new Object[] { 40f });
								Marshal.ReleaseComObject(wordColumn);
								wordColumn = null;
								wordColumn = wordColumns.GetType().InvokeMember("Item",BindingFlags.InvokeMethod,null,wordColumns,new Object[] { 4 });
								wordColumn.GetType().InvokeMember("Width",BindingFlags.SetProperty,null,wordColumn,new Object[] { 40f });
								Marshal.ReleaseComObject(wordColumn);
								wordColumn = null;
								wordColumn = wordColumns.GetType().InvokeMember("Item",BindingFlags.InvokeMethod,null,wordColumns,new Object[] { 5 });
								wordColumn.GetType().InvokeMember("Width",BindingFlags.SetProperty,null,wordColumn,new Object[] { 40f });
								Marshal.ReleaseComObject(wordColumn);
								wordColumn = null;
								wordColumn = wordColumns.GetType().InvokeMember("Item",BindingFlags.InvokeMethod,null,wordColumns,new Object[] { 6 });
								wordColumn.GetType().InvokeMember("Width",BindingFlags.SetProperty,null,wordColumn,new Object[] { 60f });
								Marshal.ReleaseComObject(wordColumn);
								wordColumn = null;
								wordColumn = wordColumns.GetType().InvokeMember("Item",BindingFlags.InvokeMethod,null,wordColumns,new Object[] { 7 });
								wordColumn.GetType().InvokeMember("Width",BindingFlags.SetProperty,null,wordColumn,new Object[] { width - 250 });
								Marshal.ReleaseComObject(wordColumn);
								wordColumn = null;
								Marshal.ReleaseComObject(wordColumns);
								wordColumns = null;

								// Unlike the Excel sheet, which uses two rows, the Word table puts
								// the warning and the prompt in one cell, separated by a line
								// break.
								StringBuilder sp = new StringBuilder(256);
								GlobalVariable.GetPrivateProfileString("ParameterListForm","HeaderInformationPrompt","",
									sp,sp.Capacity,GlobalVariable.LanguageFilePath);
								// Cell (1,7) holds the warning line followed by the localized
								// prompt.
								wordCell = headerTable.GetType().InvokeMember("Cell",BindingFlags.InvokeMethod,null,headerTable,
									new Object[] { 1,7 });
								wordRange = wordCell.GetType().InvokeMember("Range",BindingFlags.GetProperty,null,wordCell,null);
								wordFont = wordRange.GetType().InvokeMember("Font",BindingFlags.GetProperty,null,wordRange,null);
								wordFont.GetType().InvokeMember("Bold",BindingFlags.SetProperty,null,wordFont,new Object[] { 1 });
								wordFont.GetType().InvokeMember("Size",BindingFlags.SetProperty,null,wordFont,new Object[] { 10f });
								wordFont.GetType().InvokeMember("Color",BindingFlags.SetProperty,null,wordFont,new Object[] { 128 });
								wordParagraphFormat = wordRange.GetType().InvokeMember("ParagraphFormat",BindingFlags.GetProperty,null,
									wordRange,null);
								wordParagraphFormat.GetType().InvokeMember("Alignment",BindingFlags.SetProperty,null,wordParagraphFormat,new Object[] { 0 });
								wordRange.GetType().InvokeMember("Text",BindingFlags.SetProperty,null,wordRange,
									new Object[] { "This is the Header Information of this file, Don't change this sheet!" + Environment.NewLine + sp.ToString() });
								Marshal.ReleaseComObject(wordParagraphFormat);
								wordParagraphFormat = null;
								Marshal.ReleaseComObject(wordFont);
								wordFont = null;
								Marshal.ReleaseComObject(wordRange);
								wordRange = null;
								Marshal.ReleaseComObject(wordCell);
								wordCell = null;

								int rowCount = infoHeader.GetLength(0);
								for (int rowIndex2 = 0; rowIndex2 < rowCount; rowIndex2++)
								{
									// Each infoHeader row fills its table row from column 1. The
									// table has seven columns, so a row with more than seven
									// entries asks for a cell that doesn't exist, and that error
									// ends the export through the catch.
									int colIndex2 = infoHeader[rowIndex2].Length;
									for (int colIndex = 0; colIndex < colIndex2; colIndex++)
									{
										wordCell = headerTable.GetType().InvokeMember("Cell",BindingFlags.InvokeMethod,null,headerTable,
											new Object[] { rowIndex2 + 2,colIndex + 1 });
										wordRange = wordCell.GetType().InvokeMember("Range",BindingFlags.GetProperty,null,wordCell,null);
										wordRange.GetType().InvokeMember("Text",BindingFlags.SetProperty,null,wordRange,
											new Object[] { infoHeader[rowIndex2][colIndex] });
										Marshal.ReleaseComObject(wordRange);
										wordRange = null;
										Marshal.ReleaseComObject(wordCell);
										wordCell = null;
									}
								}

								// This Save writes to the path given to the earlier SaveAs, so the
								// finished content ends up in the chosen file.
								wordDocument.GetType().InvokeMember("Save",BindingFlags.InvokeMethod,null,wordDocument,null);
								// Marks the saved document as unchanged so closing it doesn't
								// prompt.
								wordDocument.GetType().InvokeMember("Saved",BindingFlags.SetProperty,null,wordDocument,new Object[] { true });
								succeeded = true;
							}
							catch (Exception ex)
							{
								abnormalOccurd = true;
								MessageBox.Show(this,ex.Message,GlobalVariable.MessageBoxTitle,
									MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
							}
							finally
							{
								// The finally releases formatting and cell objects first, then
								// columns, tables, bookmarks, paragraphs, content and template,
								// and leaves the document and application for last.
								if (wordFont != null)
								{
									Marshal.ReleaseComObject(wordFont);
									wordFont = null;
								}
								if (wordParagraphFormat != null)
								{
									Marshal.ReleaseComObject(wordParagraphFormat);
									wordParagraphFormat = null;
								}
								if (wordShading != null)
								{
									Marshal.ReleaseComObject(wordShading);
									wordShading = null;
								}
								if (wordCell != null)
								{
									Marshal.ReleaseComObject(wordCell);
									wordCell = null;
								}
								if (wordColumn != null)
								{
									Marshal.ReleaseComObject(wordColumn);
									wordColumn = null;
								}
								if (wordColumns != null)
								{
									Marshal.ReleaseComObject(wordColumns);
									wordColumns = null;
								}
								if (headerTable != null)
								{
									Marshal.ReleaseComObject(headerTable);
									headerTable = null;
								}
								if (wordRange != null)
								{
									Marshal.ReleaseComObject(wordRange);
									wordRange = null;
								}
								if (wordTable != null)
								{
									Marshal.ReleaseComObject(wordTable);
									wordTable = null;
								}
								if (wordTables != null)
								{
									Marshal.ReleaseComObject(wordTables);
									wordTables = null;
								}
								if (wordBookmark != null)
								{
									Marshal.ReleaseComObject(wordBookmark);
									wordBookmark = null;
								}
								if (wordBookmarks != null)
								{
									Marshal.ReleaseComObject(wordBookmarks);
									wordBookmarks = null;
								}
								if (wordParagraph != null)
								{
									Marshal.ReleaseComObject(wordParagraph);
									wordParagraph = null;
								}
								if (wordParagraphs != null)
								{
									Marshal.ReleaseComObject(wordParagraphs);
									wordParagraphs = null;
								}
								if (wordContent != null)
								{
									Marshal.ReleaseComObject(wordContent);
									wordContent = null;
								}
								if (wordTemplates != null)
								{
									Marshal.ReleaseComObject(wordTemplates);
									wordTemplates = null;
								}
								if (wordApp != null)
								{
									#region Restore word state
									// A failed export saves and closes the partial document, then
									// quits Word. Errors there are swallowed so the releases below
									// still run. On success, Word stays open with the document.
									if (abnormalOccurd == true)
									{
										try
										{
											if (wordDocument != null)
											{
												// The partial document is saved before it closes, so
												// the chosen file keeps what was written up to the
												// failure. Close and Quit are both passed 0 as their
												// first argument.
												wordDocument.GetType().InvokeMember("Save",BindingFlags.InvokeMethod,null,wordDocument,null);
												wordDocument.GetType().InvokeMember("Saved",BindingFlags.SetProperty,null,wordDocument,new Object[]{true});
												wordDocument.GetType().InvokeMember("Close",BindingFlags.InvokeMethod,null,wordDocument,
													new Object[]{0,missing2,missing2});
												Marshal.ReleaseComObject(wordDocument);
												wordDocument = null;
											}
											wordApp.GetType().InvokeMember("Quit",BindingFlags.InvokeMethod,null,wordApp,
												new Object[]{0,missing2,missing2});
										}
										catch{}
									}
									#endregion
									// After the restore block, the document and the Documents
									// collection are released before the application itself.
									if (wordDocument != null)
									{
										Marshal.ReleaseComObject(wordDocument);
										wordDocument = null;
									}
									if (wordDocuments != null)
									{
										Marshal.ReleaseComObject(wordDocuments);
										wordDocuments = null;
									}
									Marshal.ReleaseComObject(wordApp);
									wordApp = null;
								}
								if (wordDocument != null)
								{
									Marshal.ReleaseComObject(wordDocument);
									wordDocument = null;
								}
								if (wordDocuments != null)
								{
									Marshal.ReleaseComObject(wordDocuments);
									wordDocuments = null;
								}
							}
							#endregion
							break;
						default: break;
					}
					
					// Only a written file updates the stored name and the window title. A failure
					// keeps the previous name.
					if (succeeded == true)
					{
						// The stored name drops the extension. It seeds the next save dialog and
						// is shown in the window title.
						parameterFileName = Path.GetFileNameWithoutExtension(fileDialog.FileName);
						// The title is the form's base title, a dash and the bare file name. With
						// a base title "T", saving "MyList.par" gives "T-MyList".
						Text = titleName + "-" + parameterFileName;
						// The message at index 22 is the success notice for every format.
						MessageBox.Show(this,GlobalVariable.MessageString[22],GlobalVariable.MessageBoxTitle,
							MessageBoxButtons.OK,MessageBoxIcon.Information);
						return true;
					}
				}
			}

			// This is reached on Cancel and on every path that did not set succeeded.
			return false;
		}

		/// <summary>
		/// The returned flag is not used, because SaveParameterFile reports both outcomes itself
		/// with message boxes.
		/// </summary>
		private void tbSaveParameterFile_Click(object sender, EventArgs e)
		{
			SaveParameterFile();
		}
		#endregion
	}
}
