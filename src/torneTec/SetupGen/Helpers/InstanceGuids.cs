namespace torneTec.SetupGen.Helpers
{
    /// <summary>
    /// Product codes of the instances of a product: a main product code ends in the hex digit 0,
    /// and its instances differ from it only in that last digit (0 to F).
    /// </summary>
    public static class InstanceGuids
    {
        private const string HexDigits = "0123456789ABCDEF";

        /// <summary>
        /// Position of the last hex digit, before a closing brace if there is one.
        /// </summary>
        private static int LastDigitIndex(string productCode)
        {
            return productCode.EndsWith("}") ? productCode.Length - 2 : productCode.Length - 1;
        }

        /// <summary>
        /// True if the last hex digit of the product code is 0.
        /// </summary>
        public static bool CheckLastDigitForZero(string productCode)
        {
            int index = LastDigitIndex(productCode);
            return index >= 0 && productCode[index] == '0';
        }

        /// <summary>
        /// The 16 instance product codes of a main product code ending in 0, the main code first.
        /// </summary>
        public static string[] CreateInstanceProductCodes(string mainProductCode)
        {
            int index = LastDigitIndex(mainProductCode);
            string[] codes = new string[HexDigits.Length];
            for (int i = 0; i < HexDigits.Length; i++)
            {
                codes[i] = mainProductCode.Substring(0, index) + HexDigits[i] + mainProductCode.Substring(index + 1);
            }
            return codes;
        }
    }
}
