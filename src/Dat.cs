namespace XConsole
{
    /// <summary>
    /// The parameters of one channel, each an Int entry with one element per band, character or
    /// mixer input. DatSet only rewrites entries, so they are all made here.
    /// </summary>
    public class Dat : CtlBase
    {
        /// <summary>
        /// Inputs (false) have the microphone gain, the GEQ and the compressor; outputs (true)
        /// have the FIR taps, the limiter and the mixer.
        /// </summary>
        public void Init(bool bOut)
        {
            strParam.Clear();
            Add("NCH0", 6);
            Add("MUT0", 1);
            Add("LVL0", 1);
            Add("POL0", 1);
            Add("DLY3", 1);
            Add("EQT0", 8);
            Add("EQL0", 8);
            Add("EQF0", 8);
            Add("EQB0", 8);
            Add("EQb0", 8);
            Add("XRT0", 2);
            Add("XRF0", 2);
            Add("MTR0", 2);
            if (!bOut)
            {
                Add("MIC0", 1);
                Add("EQL1", 31);
                Add("EQb1", 1);
                Add("CMT0", 1);
                Add("CMX0", 1);
                Add("CMA0", 1);
                Add("CMR0", 1);
            }
            else
            {
                Add("XTP0", 1);
                Add("LMT0", 1);
                Add("LMA0", 1);
                Add("LMR0", 1);
                Add("MIX0", 8);
            }
        }

        private void Add(string strMod, int nCount)
        {
            string str = "Int_" + strMod + ":0";
            for (int i = 1; i < nCount; i++) str += ",0";
            strParam.Add(str);
        }
    }
}
