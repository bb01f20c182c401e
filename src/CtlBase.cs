/*
 * Stores settings as strings of the form "Type_Name:value" in one list and offers typed getters
 * and setters over that list. Every title-based call resolves the title to an index with
 * GetParamIdx and then delegates to the index-based overload. Each typed accessor first checks the
 * prefix before the first underscore (Int, Dbl, Str, Rect, Color, Bool). On a type mismatch or a
 * missing title, getters return a fixed fallback and setters do nothing. Array values are
 * comma-separated, and array setters rebuild the whole entry string while keeping its title.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace XConsole
{
    public class CtlBase
    {
        /// <summary>
        /// Each element is a string "Type_Name:value". The title is everything before the last
        /// colon, so a value must not contain ':'. Array elements must not contain ',' either,
        /// because readers split the value on commas.
        /// </summary>
        public ArrayList strParam;
        public Sys sys = new Sys();

        public CtlBase()
        {
            strParam = new ArrayList();
        }

        /// <summary>
        /// Counts the comma-separated values of an Int entry, so Int_CommPort after Config.Init
        /// gives 16. A missing or non-Int title gives 0.
        /// </summary>
        public int GetParamCount(string strTitle)
        {
            return GetParamIntArray(GetParamIdx(strTitle)).Count;
        }

        /// <summary>
        /// Searches linearly and returns the first exact title match, or -1 when there is none. The
        /// index-based methods treat -1 as an empty entry, which is how missing titles end up with
        /// fallback values.
        /// </summary>
        public int GetParamIdx(string strTitle)
        {
            for (int i = 0; i < strParam.Count; i++)
            {
                if (strTitle == GetParamTitle(i))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// For "Color_GraphMag1:255,255,0" this returns "Color". An entry with no underscore, or an
        /// index out of range, returns "".
        /// </summary>
        public string GetParamType(int nIdx)
        {
            string sParam = "";
            if ((nIdx >= 0) && (strParam.Count > nIdx))
                sParam = (string)strParam[nIdx];
            int nPos = sParam.IndexOf('_');
            if (nPos >= 0)
                return sys.SubString(sParam, 0, nPos);
            return "";
        }

        /// <summary>
        /// For "Int_CommPort:0,0" the name is "CommPort", the text between the first underscore and
        /// the last colon. With no underscore nPos1 becomes 0, so the name starts at the beginning
        /// of the string.
        /// </summary>
        public string GetParamName(int nIdx)
        {
            string sParam = "";
            if ((nIdx >= 0) && (strParam.Count > nIdx))
                sParam = (string)strParam[nIdx];
            int nPos1 = sParam.IndexOf('_') + 1;
            int nPos2 = sParam.LastIndexOf(':') - nPos1;
            if ((nPos1 >= 0) && (nPos2 > 0))
                return sys.SubString(sParam, nPos1, nPos2);
            return "";
        }

        public string GetParamName(string strTitle)
        {
            return GetParamName(GetParamIdx(strTitle));
        }

        /// <summary>
        /// The cut is made at the last colon, so "Int_DevMax:16" gives "Int_DevMax". If a value
        /// ever contained a colon, part of that value would be treated as the title.
        /// </summary>
        public string GetParamTitle(int nIdx)
        {
            string sParam = "";
            if ((nIdx >= 0) && (strParam.Count > nIdx))
                sParam = (string)strParam[nIdx];
            int nPos = sParam.LastIndexOf(':');
            if (nPos >= 0)
                return sys.SubString(sParam, 0, nPos);
            return "";
        }

        /// <summary>
        /// Returns the text after the last colon without checking the type. The typed getters use
        /// it after they have verified the prefix.
        /// </summary>
        public string GetParamRaw(int nIdx)
        {
            string sParam = "";
            if ((nIdx >= 0) && (strParam.Count > nIdx))
                sParam = (string)strParam[nIdx];
            int nPos = sParam.LastIndexOf(':');
            if (nPos >= 0)
                return sys.SubString(sParam, nPos + 1, -1);
            return "";
        }

        public string GetParamRaw(string strTitle)
        {
            return GetParamRaw(GetParamIdx(strTitle));
        }

        /// <summary>
        /// Parses "X,Y,W,H". A wrong type, a missing entry, or anything other than exactly four
        /// pieces yields Rectangle(1,1,1,1).
        /// </summary>
        public Rectangle GetParamRect(int nIdx)
        {
            string[] sPoints;
            if (GetParamType(nIdx) == "Rect")
            {
                sPoints = GetParamRaw(nIdx).Split(',');
                if (sPoints.Length == 4)
                {
                    return new Rectangle(sys.StrToInt32(sPoints[0]), sys.StrToInt32(sPoints[1]),
                                                sys.StrToInt32(sPoints[2]), sys.StrToInt32(sPoints[3]));
                }
            }
            return new Rectangle(1, 1, 1, 1);
        }

        public Rectangle GetParamRect(string strTitle)
        {
            return GetParamRect(GetParamIdx(strTitle));
        }

        /// <summary>
        /// Expects exactly three "R,G,B" pieces and builds an opaque colour. Any other shape or
        /// type yields Color.Black.
        /// </summary>
        public Color GetParamColor(int nIdx)
        {
            string[] sRGB;
            if (GetParamType(nIdx) == "Color")
            {
                sRGB = GetParamRaw(nIdx).Split(',');
                if (sRGB.Length == 3)
                {
                    return Color.FromArgb(sys.StrToInt32(sRGB[0]), sys.StrToInt32(sRGB[1]), sys.StrToInt32(sRGB[2]));
                }
            }
            return Color.Black;
        }

        public Color GetParamColor(string strTitle)
        {
            return GetParamColor(GetParamIdx(strTitle));
        }

        /// <summary>
        /// Returns the whole raw value, including any commas. Use GetParamStrArray for per-element
        /// access.
        /// </summary>
        public string GetParamStr(int nIdx)
        {
            if (GetParamType(nIdx) == "Str")
                return GetParamRaw(nIdx);
            return "";
        }

        public string GetParamStr(string strTitle)
        {
            return GetParamStr(GetParamIdx(strTitle));
        }

        /// <summary>
        /// An out-of-range nPos falls back to element 0, and "" is returned only when the entry is
        /// missing or not Str. nPos must not be negative.
        /// </summary>
        public string GetParamStr(string strTitle, int nPos)
        {
            ArrayList strArray = GetParamStrArray(GetParamIdx(strTitle));
            if (nPos < strArray.Count)
                return (string)strArray[nPos];
            else if (strArray.Count > 0)
                return (string)strArray[0];
            return "";
        }

        public int GetParamInt(string strTitle)
        {
            return GetParamInt(strTitle, 0);
        }

        /// <summary>
        /// Follows the same fallback as the string version: position nPos if present, otherwise the
        /// first value, otherwise Sys.nError when the entry is missing or not Int.
        /// </summary>
        public int GetParamInt(string strTitle, int nPos)
        {
            ArrayList intArray = GetParamIntArray(GetParamIdx(strTitle));
            if (nPos < intArray.Count)
                return (int)intArray[nPos];
            else if(intArray.Count > 0)
                return (int)intArray[0];
            return Sys.nError;
        }

        public ArrayList GetParamIntArray(string strTitle)
        {
            return GetParamIntArray(GetParamIdx(strTitle));
        }

        /// <summary>
        /// Reads the whole raw value as a single number. An empty value or a non-Dbl entry gives
        /// Sys.nError.
        /// </summary>
        public double GetParamDbl(int nIdx)
        {
            if (GetParamType(nIdx) == "Dbl")
            {
                string sGet = GetParamRaw(nIdx);
                if (sGet != "")
                    return sys.StrToDouble(sGet);
            }
            return Sys.nError;
        }

        public double GetParamDbl(string strTitle)
        {
            return GetParamDbl(GetParamIdx(strTitle));
        }

        public double GetParamDbl(string strTitle, int nPos)
        {
            ArrayList dblArray = GetParamDblArray(GetParamIdx(strTitle));
            if (nPos < dblArray.Count)
                return (double)dblArray[nPos];
            else if (dblArray.Count > 0)
                return (double)dblArray[0];
            return Sys.nError;
        }

        public ArrayList GetParamDblArray(string strTitle)
        {
            return GetParamDblArray(GetParamIdx(strTitle));
        }

        /// <summary>
        /// Empty pieces become 0, so "Int_LinkDev1:0,,3" reads as [0,0,3]. An Int entry with an
        /// empty value still yields one element, [0], because splitting "" gives a single empty
        /// piece.
        /// </summary>
        public ArrayList GetParamIntArray(int nIdx)
        {
            int nRes;
            ArrayList intArray = new ArrayList();
            string[] sArray;
            if (GetParamType(nIdx) == "Int")
            {
                sArray = GetParamRaw(nIdx).Split(',');
                for (int i = 0; i < sArray.Length; i++)
                {
                    if (sArray[i] != "")
                        nRes = sys.StrToInt32(sArray[i]);
                    else
                        nRes = 0;
                    intArray.Add(nRes);
                }
            }
            return intArray;
        }

        public ArrayList GetParamDblArray(int nIdx)
        {
            double dRes;
            ArrayList dblArray = new ArrayList();
            string[] sArray;
            if (GetParamType(nIdx) == "Dbl")
            {
                sArray = GetParamRaw(nIdx).Split(',');
                for (int i = 0; i < sArray.Length; i++)
                {
                    if (sArray[i] != "")
                        dRes = sys.StrToDouble(sArray[i]);
                    else
                        dRes = 0;
                    dblArray.Add(dRes);
                }
            }
            return dblArray;
        }

        /// <summary>
        /// Pieces are kept exactly as split, empty ones included, so 31 commas give 32 elements.
        /// </summary>
        public ArrayList GetParamStrArray(int nIdx)
        {
            ArrayList strArray = new ArrayList();
            string[] sArray;
            if (GetParamType(nIdx) == "Str")
            {
                sArray = GetParamRaw(nIdx).Split(',');
                for (int i = 0; i < sArray.Length; i++)
                {
                    strArray.Add(sArray[i]);
                }
            }
            return strArray;
        }

        public ArrayList GetParamStrArray(string strTitle)
        {
            return GetParamStrArray(GetParamIdx(strTitle));
        }

        /// <summary>
        /// Only a raw value of exactly "1" counts as true. Any other text, or a non-Bool entry,
        /// reads as false.
        /// </summary>
        public bool GetParamBool(int nIdx)
        {
            if (GetParamType(nIdx) == "Bool")
            {
                if (GetParamRaw(nIdx) == "1") return true;
            }
            return false;
        }

        public bool GetParamBool(string strTitle)
        {
            return GetParamBool(GetParamIdx(strTitle));
        }

        /// <summary>
        /// These methods address the entry at position 0, not a title, and change it only if that
        /// entry is of type Rect.
        /// </summary>
        public void SetLocation(Point pt)
        {
            Rectangle rc = GetParamRect(0);
            rc.Location = pt;
            SetParamRect(0, rc);
        }

        public void SetSize(Size size)
        {
            Rectangle rc = GetParamRect(0);
            rc.Size = size;
            SetParamRect(0, rc);
        }

        /// <summary>
        /// Requires at least four comma-separated pieces and ignores any extra. Empty pieces
        /// default to "10", so "5,,100,50" becomes Rectangle(5,10,100,50).
        /// </summary>
        public void SetParamRect(string strTitle, string strRect)
        {
            string[] sPoints = strRect.Split(',');
            if (sPoints.Length >= 4)
            {
                for (int i = 0; i < 4; i++)
                {
                    if (sPoints[i] == "")
                        sPoints[i] = "10";
                }
                Rectangle rc = new Rectangle(sys.StrToInt32(sPoints[0]), sys.StrToInt32(sPoints[1]), 
                                                sys.StrToInt32(sPoints[2]), sys.StrToInt32(sPoints[3]));
                SetParamRect(GetParamIdx(strTitle), rc);
            }
        }

        /// <summary>
        /// Writes "Title:X,Y,W,H". An unknown title arrives here as -1, gets type "", and is
        /// ignored.
        /// </summary>
        public void SetParamRect(int nIdx, Rectangle rect)
        {
            if(GetParamType(nIdx) == "Rect")
                strParam[nIdx] = GetParamTitle(nIdx) + ":" + sys.NumToStr(rect.X) +
                                                ","+ sys.NumToStr(rect.Y) + ","+ sys.NumToStr(rect.Width) + 
                                                ","+ sys.NumToStr(rect.Height);
        }

        public void SetParamRect(string strTitle, Rectangle rect)
        {
            SetParamRect(GetParamIdx(strTitle), rect);
        }

        /// <summary>
        /// Only R, G and B are written, so any alpha is dropped and GetParamColor returns the
        /// colour fully opaque.
        /// </summary>
        public void SetParamColor(int nIdx, Color color)
        {
            if (GetParamType(nIdx) == "Color")
                strParam[nIdx] = GetParamTitle(nIdx) + ":" + 
                sys.NumToStr(color.R) + "," + sys.NumToStr(color.G) + "," + sys.NumToStr(color.B);
        }

        public void SetParamColor(string strTitle, Color color)
        {
            SetParamColor(GetParamIdx(strTitle), color);
        }

        public void SetParamStr(int nIdx, string str)
        {
            if (GetParamType(nIdx) == "Str")
                strParam[nIdx] = GetParamTitle(nIdx) + ":" + str;
        }

        public void SetParamStr(string strTitle, string str)
        {
            SetParamStr(GetParamIdx(strTitle), str);
        }

        /// <summary>
        /// Reads the array, replaces position nPos if it is in range, and writes the array back. An
        /// out-of-range nPos leaves the value unchanged.
        /// </summary>
        public void SetParamStr(string strTitle, string str, int nPos)
        {
            ArrayList strArray = GetParamStrArray(strTitle);
            if (nPos < strArray.Count)
                strArray[nPos] = str;
            SetParamStrArray(strTitle, strArray);
        }

        /// <summary>
        /// Replaces the whole value with one number, so an array such as sixteen zeros in
        /// Int_CommPort collapses to "Int_CommPort:5" and GetParamCount then gives 1. Use the nPos
        /// overload to change a single element.
        /// </summary>
        public void SetParamInt(int nIdx, int nNum)
        {
            if (GetParamType(nIdx) == "Int")
                strParam[nIdx] = GetParamTitle(nIdx) + ":" + sys.NumToStr(nNum);
        }

        public void SetParamInt(string strTitle, int nNum)
        {
            SetParamInt(GetParamIdx(strTitle), nNum);
        }

        /// <summary>
        /// This is the same read-modify-write as the string version. A non-Int title gives an empty
        /// array, and the write-back is then a no-op.
        /// </summary>
        public void SetParamInt(string strTitle, int nNum, int nPos)
        {
            ArrayList intArray = GetParamIntArray(strTitle);
            if (nPos < intArray.Count)
                intArray[nPos] = nNum;
            SetParamIntArray(strTitle, intArray);
        }

        public void SetParamDbl(int nIdx, double nNum)
        {
            if (GetParamType(nIdx) == "Dbl")
                strParam[nIdx] = GetParamTitle(nIdx) + ":" + sys.NumToStr(nNum, 4);
        }

        public void SetParamDbl(string strTitle, double nNum)
        {
            SetParamDbl(GetParamIdx(strTitle), nNum);
        }

        /// <summary>
        /// An empty list writes "Title:", which GetParamIntArray reads back as [0] rather than an
        /// empty list.
        /// </summary>
        public void SetParamIntArray(int nIdx, ArrayList nArray)
        {
            string str = "";
            if (GetParamType(nIdx) == "Int")
            {
                for (int i = 0; i < nArray.Count; i++)
                {
                    str += sys.NumToStr((int)nArray[i]);
                    if (i < nArray.Count - 1)
                        str += ",";
                }
                strParam[nIdx] = GetParamTitle(nIdx) + ":" + str;
            }
        }

        public void SetParamIntArray(string strTitle, ArrayList nArray)
        {
            SetParamIntArray(GetParamIdx(strTitle), nArray);
        }

        /// <summary>
        /// Elements are joined without escaping, so an element containing a comma is read back as
        /// two elements.
        /// </summary>
        public void SetParamStrArray(int nIdx, ArrayList nArray)
        {
            string str = "";
            if (GetParamType(nIdx) == "Str")
            {
                for (int i = 0; i < nArray.Count; i++)
                {
                    str += (string)nArray[i];
                    if (i < nArray.Count - 1)
                        str += ",";
                }
                strParam[nIdx] = GetParamTitle(nIdx) + ":" + str;
            }
        }

        public void SetParamStrArray(string strTitle, ArrayList nArray)
        {
            SetParamStrArray(GetParamIdx(strTitle), nArray);
        }

        /// <summary>
        /// Stores "1" or "0", matching the exact "1" test in GetParamBool.
        /// </summary>
        public void SetParamBool(int nIdx, bool bTrue)
        {
            if(GetParamType(nIdx) == "Bool")
            {
                if (bTrue)
                    strParam[nIdx] = GetParamTitle(nIdx) + ":1";
                else
                    strParam[nIdx] = GetParamTitle(nIdx) + ":0";
            }
        }

        public void SetParamBool(string strTitle, bool bTrue)
        {
            SetParamBool(GetParamIdx(strTitle), bTrue);
        }

        /// <summary>
        /// Only the index is checked, not the type. The title is kept and any text becomes the
        /// value, so the caller must supply a value that matches the entry's type prefix.
        /// </summary>
        public void SetParamRaw(int nIdx, string str)
        {
            if ((nIdx >= 0) && (nIdx < strParam.Count))
                strParam[nIdx] = GetParamTitle(nIdx) + ":" + str;
        }

        public void SetParamRaw(string strTitle, string str)
        {
            SetParamRaw(GetParamIdx(strTitle), str);
        }
    }
}
