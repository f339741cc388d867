/*
 * Combines the first worksheet of each input workbook into one new workbook, with one output sheet
 * per input file, and saves it under the given name. Two Excel instances run through COM: one
 * builds the output workbook and the other opens each source in turn. Each source sheet is read
 * cell by cell into tab-separated lines, put on the clipboard and pasted into the matching output
 * sheet, so only cell values as text carry over. The finally block closes and releases the COM
 * objects it still holds so both Excel processes can exit, even when a step throws.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Excel = Microsoft.Office.Interop.Excel;
using System.Windows.Forms;

namespace OBTAFEN.Apps.Report
{
    class XLSMerger
    {
        /// <summary>
        /// Output sheet i receives the first worksheet of iFileNames[i]. Excel must be installed,
        /// and the calling thread must be STA because the method uses the Windows Forms clipboard.
        /// </summary>
        public static void Merge(List<string> iFileNames, string oFileName)
        {
            // Every COM reference is declared before the try so the finally block can release
            // whichever ones were created before a failure.
            List<Excel._Worksheet> sheets = null;
            Excel._Application xlApp = null;
            Excel._Workbook xlWorkBook = null;
            Excel._Worksheet oWS = null;
            Excel._Application appExcel = null;
            Excel._Workbook xlWB = null;
            Excel._Worksheet xlWS = null;
            Excel.Range xlRg = null;


            try
            {
                // 병합용 objet 리스트
                sheets = new List<Excel._Worksheet>();

                // 새로운 Excel 생성 (컴터에 엑셀이 설치되어 있지 않으면 실행 안됨)
                xlApp = new Excel.Application();
                xlWorkBook = xlApp.Workbooks.Add(Type.Missing);

                // The new workbook's default sheets are reused first. Only inputs beyond this
                // count get a new sheet, appended after the current last one.
                int sheetCount = xlWorkBook.Worksheets.Count;


                // Sources open in a separate instance, so each one can be closed without touching
                // the output workbook.
                appExcel = new Excel.Application();

                int numRows, numCols;
                string s;
                List<string> merSheetData = new List<string>();
                for (int curBook = 0; curBook < iFileNames.Count; curBook++)
                {
                    merSheetData.Clear();

                    xlWB = appExcel.Workbooks.Open(iFileNames[curBook], Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                    // 복사할,원본의 sheet
                    xlWS = (Excel._Worksheet)xlWB.Worksheets[1];

                    // 붙여넣을, 새롭게만든 exel의 sheet
                    if (sheetCount >= (curBook + 1))
                        oWS = (Excel._Worksheet)xlWorkBook.Worksheets[curBook + 1];
                    else
                        oWS = (Excel._Worksheet)xlWorkBook.Worksheets.Add(Type.Missing, xlWorkBook.Worksheets[xlWorkBook.Worksheets.Count]);

                    // sheet 목록에 추가
                    sheets.Add(oWS);

                    // 붙여넣기 할 sheet 활성화
                    oWS.Activate();

                    // 복사를 위한 셀영역
                    numRows = xlWS.UsedRange.Row + xlWS.UsedRange.Rows.Count - 1;
                    // UsedRange may not begin at A1 while the loop reads from cell 1,1, so its
                    // starting row and column are added to reach its last rows and columns.
                    numCols = xlWS.UsedRange.Column + xlWS.UsedRange.Columns.Count - 1;

                    // Reading always starts at cell 1,1. For example, a UsedRange that starts at
                    // row 3 and has 5 rows gives numRows 3+5-1=7, so rows 1 to 7 are read and the
                    // leading blank rows keep their position in the output.
                    for (int curRow = 1; curRow <= numRows; curRow++)
                    {
                        s = "";

                        for (int curCol = 1; curCol <= numCols; curCol++)
                        {
                            // go through all the columns and rows

                            xlRg = (Excel.Range)xlWS.Cells[curRow, curCol];

                            // getting the cell value and writitn to the string
                            if (xlRg.Value == null)
                                s += "\t";
                            else
                                s += ((string)(xlRg.Value.ToString() + "\t"));
                        }
                        // Only non-empty rows are added to the output list
                        if ((!string.IsNullOrEmpty(s)))
                        {
                            //remove the tab at the of the string
                            s = s.Substring(0, s.Length - 1);

                            // writting the string into the stringlist of the output
                            merSheetData.Add(s);
                        }
                    }


                    // When tab-separated lines joined by newlines are pasted into Excel, they
                    // split into separate columns and rows. Setting an empty string first drops
                    // whatever the clipboard held before.
                    Clipboard.SetDataObject("");
                    Clipboard.SetDataObject(string.Join(Environment.NewLine, merSheetData));
                
                    ((Excel.Range)oWS.Cells[1, 1]).Select();
                    oWS.Paste(); // 셀을 선택후 paste가능
                    oWS.Cells.Columns.AutoFit();
                    // Cleared again so the sheet text does not stay on the clipboard after the
                    // paste.
                    Clipboard.SetDataObject("");


                    // Clean up references
                    if (Marshal.IsComObject(xlWS)) Marshal.ReleaseComObject(xlWS);
                    // Nulling after the release stops the finally block from releasing the same
                    // object again.
                    xlWS = null;
                    if (xlWB != null)
                    {
                        xlWB.Close(Type.Missing, Type.Missing, Type.Missing);
                        if (Marshal.IsComObject(xlWB)) Marshal.ReleaseComObject(xlWB);
                        // Likewise stops the finally block from closing this workbook a second
                        // time. If an iteration fails partway, these references stay set and the
                        // finally block closes them.
                        xlWB = null;
                    }
                }


                // 저장
                xlWorkBook.SaveAs(oFileName, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            }
            finally
            {
                if (xlWS != null)
                {
                    if (Marshal.IsComObject(xlWS)) Marshal.ReleaseComObject(xlWS);
                }

                if (xlWB != null)
                {
                    xlWB.Close(Type.Missing, Type.Missing, Type.Missing);
                    if (Marshal.IsComObject(xlWB)) Marshal.ReleaseComObject(xlWB);
                }

                // The source instance is quit before the output sheets and workbook are released.
                if (appExcel != null)
                {
                    appExcel.Quit();
                    if (Marshal.IsComObject(appExcel)) Marshal.ReleaseComObject(appExcel);
                }

                // The output sheets, including each oWS, are released here before their workbook
                // is closed.
                for (int curShet = 0; curShet < sheets.Count; curShet++)
                {
                    if (Marshal.IsComObject(sheets[curShet])) Marshal.ReleaseComObject(sheets[curShet]);
                }
                sheets.Clear();

                if (xlWorkBook != null)
                {
                    // Closed only after SaveAs has written the output file, or after a failure
                    // left it unsaved.
                    xlWorkBook.Close(Type.Missing, Type.Missing, Type.Missing);
                    if (Marshal.IsComObject(xlWorkBook)) Marshal.ReleaseComObject(xlWorkBook);
                }

                if (xlApp != null)
                {
                    // The output instance is quit last, after the workbook and sheet references
                    // above are released, so its process can end.
                    xlApp.Quit();
                    if (Marshal.IsComObject(xlApp)) Marshal.ReleaseComObject(xlApp);
                }
            }
        }
    }
}
