/*
 * Wraps Excel interop ranges for the add-in. It remembers the selected range as a dollar-free A1
 * address plus its sheet name, and it holds a multicast SelectionHandler delegate that listeners
 * can join and leave. It also reads ranges into string arrays or lists. Address strings go through
 * GetRange, which splits "first:last" and rejects comma-separated areas. captureRange then reads
 * each cell's Value2 and, for the formats "m/d/yyyy h:mm", "m/d/yyyy" and "h:mm", turns the stored
 * serial number into a date or time string, while captureRangeSimple keeps the raw values. The
 * list and dimension helpers are built on those arrays.
 */
using Microsoft.Office.Interop.Excel;
using DaltaLia.Database.Utils;
using System;
using System.Collections;
using System.Collections.Generic;

namespace DaltaLia.Helper
{
    public class P1ExcelHelper
    {
        public delegate void SelectionHandler(Range target);
        private Range _ActiveRange;
        private String activeSheetName;
        /// <summary>
        /// The event is private; outside code reaches it only through P1SelectionHandler and the
        /// add, remove and clear methods.
        /// </summary>
        private event SelectionHandler _selectionHandler;

        public P1ExcelHelper() { }

        public Range ActiveRange
        {
            get { return _ActiveRange; }
            set
            {
                // The address and sheet name are derived first, so a null value throws there and
                // _ActiveRange keeps its old range.
                setActiveRangeAsString(value);    
                _ActiveRange = value;
            }
        }

        private void setActiveRangeAsString(Range Target)
        {
            Range cell = Target;                       
            // xlA1 gives an address such as "$A$1:$C$4"; removing "$" yields "A1:C4", a form
            // GetRange accepts back.
            String currentRange = Target.get_Address(Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing);
            currentRange = currentRange.Replace("$", "");
            // For testing
            Console.WriteLine("Range = " + currentRange);
            this.ActiveRangeAsString = currentRange;
            // Writing the sheet name here means later reads of ActiveSheetAsString skip the
            // active-sheet fallback.
            this.ActiveSheetAsString = ((Worksheet)cell.Worksheet).Name; 
        }
     
        public String ActiveRangeAsString{ get; set; }
        public String ActiveSheetAsString
        {
            get
            {
                // The active worksheet's name is used only when no non-blank name is stored; that
                // name is then cached in activeSheetName.
                if (activeSheetName == null || activeSheetName.Trim().Length < 1)
                {
                    Worksheet cell = (Worksheet)DalleBex.P1AddinModule.CurrentInstance.ExcelApp.ActiveSheet;
                    activeSheetName= cell.Name;
                }
                return activeSheetName; 
            }
            set
            {
                activeSheetName = value;
            }
        }

        public SelectionHandler P1SelectionHandler
        {
            // Returns the combined delegate, or null when no listener is registered, so callers
            // must check before invoking it.
            get { return _selectionHandler; }
        }
        public void addSelectionChangeListener(SelectionHandler handler)
        {
            this._selectionHandler += handler;
        }
        public void removeSelectionChangeListener(SelectionHandler handler)
        {
            this._selectionHandler -= handler;
        }
        public void clearSelectionChangeListener()
        {
           // Removes every listener at once, unlike removeSelectionChangeListener, which removes
           // one.
           this._selectionHandler = null;
        }

        ~P1ExcelHelper()
        {
            this._selectionHandler = null;
        }

        public void testDelegate(Range Target)
        {
            String currentRange = Target.get_Address(Type.Missing, Type.Missing, XlReferenceStyle.xlA1, Type.Missing, Type.Missing);
            System.Windows.Forms.MessageBox.Show("Selection Changed! " + currentRange);
        }

        public Range GetRange(Worksheet worksheet, String element)
        {
            try
            {
                // Multi-area addresses such as "A1,B2" are rejected.
                if (element.Contains(","))
                {
                    throw new Exception("Unsupported range entered");
                }
                else
                {
                    // Example: "B2:D5" splits at index 2 into "B2" and "D5". These halves are not
                    // trimmed; a single-cell "B2" is trimmed and passed as both corners.
                    int index = element.IndexOf(":");
                    if (index > -1)
                    {
                        String first = element.Substring(0, index);
                        String last = element.Substring(index + 1, element.Length - index - 1);
                        return worksheet.get_Range((object)first, (object)last);
                    }
                    return worksheet.get_Range(element.Trim(), element.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same parsing as the worksheet overload, but it targets the add-in's ActiveSheet and
        /// never trims. A single address is passed as both corners.
        /// </summary>
        public Range GetRange(String element)
        {
            try
            {
                if (element.Contains(","))
                {
                    throw new Exception("Unsupported range entered");
                }
                else
                {
                    var index = element.IndexOf(":");
                    var first = element;
                    var last = element;


                    if (index != -1)
                    {
                        first = element.Substring(0, index);
                        last = element.Substring(index + 1, element.Length - index - 1);                      
                    }
                    return DalleBex.P1AddinModule.CurrentInstance.ActiveSheet.get_Range((object)first, (object)last);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }



        public String[,] captureRange(String targetRange)
        {
            return captureRange(GetRange(targetRange));
        }

        public String[,] captureRange(Worksheet worksheet, String targetRange)
        {
            return captureRange(GetRange(worksheet,targetRange));
        }

        public string[,] captureRange(Range targetRange)
        {
            // A null range gives null; a single cell gives a 1x1 array.
            if (targetRange == null)
            {
                return null;
            }

            // For one cell, Value2 is a scalar, not an object[,], so it is read directly; an empty
            // cell becomes "".
            if (targetRange.Count <= 1)
            {
                String targ = targetRange.Value2 + "";
                String numberFormat = targetRange.NumberFormat + "";
                //Assume that date time, unless the cell is empty
                if (targ.Length > 0 && (numberFormat.Equals("m/d/yyyy h:mm", StringComparison.OrdinalIgnoreCase) || numberFormat.Equals("m/d/yyyy", StringComparison.OrdinalIgnoreCase)))
                {
                    // Date cells hold a day-count serial in Value2. "m/d/yyyy h:mm" turns it into
                    // a full date-and-time string in the current culture, and "m/d/yyyy" into the
                    // short date only. Double.Parse throws if the text is not numeric.
                    if (numberFormat.Equals("m/d/yyyy h:mm", StringComparison.OrdinalIgnoreCase))
                    {
                        DateTime dateTime = DateTime.FromOADate(Double.Parse(targ));
                        targ = dateTime.ToString();
                    }
                    else
                    {
                        DateTime dateTime = DateTime.FromOADate(Double.Parse(targ));
                        targ = dateTime.ToShortDateString();
                    }
                }
                else if (numberFormat.Equals("h:mm", StringComparison.OrdinalIgnoreCase))
                {
                    // For "h:mm" the value is a fraction of a day, added to today's serial; for
                    // example, 0.5 becomes today at 12:00. A non-numeric value leaves targ
                    // unchanged.
                    try
                    {
                        double temp = Convert.ToDouble(targ);
                        DateTime baseTime = DateTime.Today;
                        DateTime ourTime = DateTime.FromOADate(temp + baseTime.ToOADate());

                        targ = ourTime.ToString();
                    }
                    catch
                    {
                        //Not a time format
                    }
                }

                return new string[,] { { targ } };
            }
            else
            {
                int maxRow; int maxCol;
                // Value2 of a multi-cell range is a 1-based object[,], so the upper bounds equal
                // the row and column counts. For example, A1:C4 gives 4 and 3, and the result is a
                // 4x3 array indexed from 0.
                object[,] values = (object[,])targetRange.Value2;
                maxRow = values.GetUpperBound(0);
                maxCol = values.GetUpperBound(1);

                string[,] strArray = new string[maxRow, maxCol];
                for (int row = 1; row <= maxRow; row++)
                {
                    for (int col = 1; col <= maxCol; col++)
                    {
                        // Each cell is read again through Cells so its own NumberFormat can be
                        // checked; empty cells stay null in the result.
                        Range cell = (Range)targetRange.Cells[row, col];
                        string value = null;
                        if (cell.Value2 != null)
                        {
                            value = cell.Value2 + "";
                            string numberFormat = cell.NumberFormat + "";
                           
                           
                            if (numberFormat.Equals("m/d/yyyy h:mm", StringComparison.OrdinalIgnoreCase) || numberFormat.Equals("m/d/yyyy", StringComparison.OrdinalIgnoreCase))
                            {
                                if (numberFormat.Equals("m/d/yyyy h:mm", StringComparison.OrdinalIgnoreCase))
                                {
                                    DateTime dateTime = DateTime.FromOADate(Double.Parse(value));
                                    value = dateTime.ToString();
                                }
                                else
                                {
                                    DateTime dateTime = DateTime.FromOADate(Double.Parse(value));
                                    value = dateTime.ToShortDateString();
                                }
                            }
                            else if (numberFormat.Equals("h:mm", StringComparison.OrdinalIgnoreCase))
                            {
                                try
                                {
                                    double temp = Convert.ToDouble(value);
                                    DateTime baseTime = DateTime.Today;
                                    DateTime ourTime = DateTime.FromOADate(temp + baseTime.ToOADate());

                                    value = ourTime.ToString();
                                }
                                catch
                                {
                                    //Not a time format
                                }
                            }
                        }
                        // Shifts the 1-based Excel indexes to the 0-based result array.
                        strArray[row - 1, col - 1] = value;
                    }
                }
                return strArray;
            }
        }

        /// <summary>
        /// Same shape and indexing as captureRange, but each value is Value2 as text, with no date
        /// or time conversion.
        /// </summary>
        public string[,] captureRangeSimple(Range targetRange)
        {
            if (targetRange == null)
            {
                return null;
            }

            if (targetRange.Count <= 1)
            {
                String targ = targetRange.Value2 + "";
                return new string[,] { { targ } };
            }
            else
            {
                int maxRow; int maxCol;
                object[,] values = (object[,])targetRange.Value2;
                maxRow = values.GetUpperBound(0);
                maxCol = values.GetUpperBound(1);

                String[,] strArray = new String[maxRow, maxCol];
                for (int row = 1; row <= maxRow; row++)
                {
                    for (int col = 1; col <= maxCol; col++)
                    {
                        Range cell = (Range)targetRange.Cells[row, col];
                        String value = null;
                        if (cell.Value2 != null)
                        {
                            value = cell.Value2 + "";
                        }
                        strArray[row - 1, col - 1] = value;
                    }
                }
                return strArray;
            }
        }

        public List<T> captureRageAsList<T>(Range targetRange)
        {
           return this.captureRageAsList<T>(targetRange,false);
        }
        /// <summary>
        /// Flattens captureRange row by row. Null entries are always skipped. Blank or
        /// whitespace-only strings become default(T) only when includeNulls is set. Other entries
        /// are cast to T, which throws InvalidCastException unless T accepts a string.
        /// </summary>
        public List<T> captureRageAsList<T>(Range targetRange,bool includeNulls)
        {
            List<T> objList = new List<T>();
            // A null range makes captureRange return null, and the GetUpperBound call below then
            // throws.
            String[,] nameArray = captureRange(targetRange);

            ArrayList arrayList1 = new ArrayList();
            // These are last indexes of a 0-based array, so the loops run up to and including
            // them.
            int rowCount = nameArray.GetUpperBound(0);
            int colCount = nameArray.GetUpperBound(1);
            //Convert to a list....
            for (int i = 0; i <= rowCount; i++)
                for (int j = 0; j <= colCount; j++)
                {
                    object nextString = nameArray[i, j];
                    if (nextString != null)
                    {
                        if (nextString.ToString().Trim().Length > 0)
                        {
                            objList.Add((T)nextString);
                        }
                        else if (includeNulls)
                        {
                            objList.Add(default(T));
                        }
                    }
                }
                        
               


            return objList;
        }

        public int[] getDimenisionsArray(string targetRangeStr)
        {
            // Returns upper bounds, which are counts minus one, with columns first. For example,
            // A1:C4 gives {2, 3}; a single cell and a null result both give {0, 0}.
            string[,] strArray = captureRange(GetRange(targetRangeStr));
            if (strArray == null)
            {
                return new int[2];
            }
            ArrayList arrayList1 = new ArrayList();
            int cols = strArray.GetUpperBound(1);
            int rows = strArray.GetUpperBound(0);

            return new int[2] { cols, rows };
        }

        public int[] getDimenisionsArray(string targetRangeStr,bool next)
        {
            // Same result as the one-argument overload, computed through captureRangeSimple
            // instead of captureRange.
            string[,] strArray = captureRangeSimple(GetRange(targetRangeStr));
            if (strArray == null)
            {
                return new int[2];
            }
          
            ArrayList arrayList1 = new ArrayList();
            int cols = strArray.GetUpperBound(1);
            int rows = strArray.GetUpperBound(0);                   
            return new int[2] { cols, rows };
        }

        public static string ConvertToDateTime(string strExcelDate)
        {
            double serialDate;
            try
            {
                // Non-numeric input is returned unchanged by the catch below.
                serialDate = Convert.ToDouble(strExcelDate);
            }
            catch
            {
                return strExcelDate;
            }
            if (serialDate < 1) throw new ArgumentException("Excel dates cannot be smaller than 0.");

            var day = new DateTime(1900, 1, 1);
            // Serial 1 is 1 January 1900, so one day is subtracted. Above 60, Excel counts a 29
            // February 1900 that never existed, so two are subtracted. For example, serial 61
            // gives 59 days after 1 January 1900, which is 1 March 1900.
            if (serialDate > 60) serialDate -= 2; //Excel/Lotus 2/29/1900 bug   
            else serialDate -= 1;

            // AddDays keeps any fraction of a day, but ToShortDateString drops the time.
            return day.AddDays(serialDate).ToShortDateString();
        }

    }
}
