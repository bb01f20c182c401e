namespace XConsole
{
    /// <summary>
    /// Maps channel parameter titles to module names. Every channel parameter is an Int entry
    /// titled "Int_" plus its module, so "Int_EQB0" belongs to module "EQB0".
    /// </summary>
    public class DatInfo
    {
        /// <summary>
        /// The text after the first '_'; a name without '_' is already a module and stays as it is.
        /// </summary>
        public string GetModFromTitle(string strTitle)
        {
            int nPos = strTitle.IndexOf('_');
            if (nPos >= 0) return strTitle.Substring(nPos + 1);
            return strTitle;
        }

        public string GetTitleFromMod(string strMod)
        {
            return "Int_" + strMod;
        }
    }
}
