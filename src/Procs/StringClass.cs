namespace Procs
{
    public class StringClass
    {
        // sValue becomes sArray[iIndex] where that exists; otherwise it keeps its value.
        public static void GetStringFromArray(string[] sArray, int iIndex, ref string sValue)
        {
            if (iIndex >= 0 && iIndex < sArray.Length)
            {
                sValue = sArray[iIndex];
            }
        }
    }
}
