/*
 * Builds dash-grouped numeric codes: a license code from a numeric product code and cryptographic
 * random numbers, a device key code from the first 14 characters of a device identifier, and a
 * register code that combines a license code with a device key digit by digit. License codes and
 * device key codes share one layout, "dddd-dddd-dddd-dddd", and their last two digits are
 * checksums over alternating digit positions. GetRegisterCode relies on that layout and reads
 * indices 0–3, 5–8, 10–13 and 15–18 of both inputs.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace pRoMiSeLicenseLib
{
    public class LicenseManager
    {
        /// <summary>
        /// Returns "AAAA-BBBB-CCCC-DDxy", where BBBB is a random key and AAAA is the product code
        /// XOR that key. CCCCDD is a second random number XOR a six-digit value built from the key
        /// and product code digits 1–2, and x and y are checksums. szProductCode must parse as an
        /// integer and have at least three characters.
        /// </summary>
        public static string GenerateLicenseCodeFromProductCode(string szProductCode)
        {
           
            RandomNumberGenerator rnd = RandomNumberGenerator.Create();
            int x1 = 0;
            int x2 = 0;
            // Redraws the key until the XOR fits in four digits; for example, product 1234 with
            // key 1000 gives 1850, so the loop ends.
            while (true)
            {
                // NextRandom excludes its upper bound, so the key is between 1 and 8998.
                x2 = NextRandom(rnd, 1, 8999);
                x1 = Int32.Parse(szProductCode) ^ x2;
                if (x1 <= 9999)  break;            
            }
      

            string s1 = x2.ToString("0000");
            string s2 = x1.ToString("0000");

            // With key 1000, x3 is 2234, and for product "1234" s3 becomes "223423".
            int x3 = x2 + 1234;
            if (x3 > 10000) x3 -= 10000;
            string s3 = x3.ToString("0000") + szProductCode.Substring(1, 2);
            int x4 = NextRandom(rnd, 1, 9999);
            x1 = x4 ^ Int32.Parse(s3);
            // The six digits are split into the third group (s5) and the first two digits of the
            // fourth group (s6).
            string s4 = x1.ToString("000000");
            string s5 = s4.Substring(0, 4);
            string s6 = s4.Substring(4, 2);
            // Sums digits 0 and 2 of s2, s1 and s5 plus digit 0 of s6, which are positions 0, 2,
            // 5, 7, 10, 12 and 15 of the returned string, the same positions GetSerialChkSum1
            // reads.
            int x5 = Int32.Parse(s2.Substring(0,1)) + Int32.Parse(s2.Substring(2, 1)) + Int32.Parse(s1.Substring(0, 1)) + Int32.Parse(s1.Substring(2, 1)) + Int32.Parse(s5.Substring(0, 1)) + Int32.Parse(s5.Substring(2, 1)) + Int32.Parse(s6.Substring(0, 1));
            int x6 = x5 % 10;
            // Uses the odd positions (1, 3, 6, 8, 11, 13, 16), matching GetSerialChkSum2.
            int x7 = Int32.Parse(s2.Substring(1, 1)) + Int32.Parse(s2.Substring(3, 1)) + Int32.Parse(s1.Substring(1, 1)) + Int32.Parse(s1.Substring(3, 1)) + Int32.Parse(s5.Substring(1, 1)) + Int32.Parse(s5.Substring(3, 1)) + Int32.Parse(s6.Substring(1, 1));
            int x8 = x7 % 10;

            return (s2 + "-" + s1 + "-" + s5 + "-" + s6 + x6.ToString("0") + x8.ToString("0"));
          
        }

        /// <summary>
        /// Reduces four random bytes modulo the range, giving a value in [minValue, maxValue). If
        /// the two bounds are equal, the modulo by zero throws DivideByZeroException.
        /// </summary>
        private static int NextRandom(RandomNumberGenerator rng, int minValue, int maxValue)
        {
            byte[] buffer = new byte[4];
            rng.GetBytes(buffer);
            uint value = BitConverter.ToUInt32(buffer, 0);
            return minValue + (int)(value % (uint)(maxValue - minValue));
        }

         /// <summary>
         /// Each element comes from a separate call with the same product code, so only the random
         /// parts differ. A count of zero returns an empty array.
         /// </summary>
         public static string[] GenerateListLicenseCodeFromProductCode(string szProductCode, int iTotalLicense)
        { 
            string[] szLicenseArr = new string[iTotalLicense];
            for (int i = 0; i < iTotalLicense; i++)
            {
                szLicenseArr[i] = GenerateLicenseCodeFromProductCode(szProductCode);
                // Each code adds a 50 ms pause, so n codes take at least n × 50 ms.
                System.Threading.Thread.Sleep(50);
            }
            return szLicenseArr;
        }
    


        /// <summary>
        /// Both inputs need digits at the 16 non-dash positions; otherwise Int32.Parse or Substring
        /// throws.
        /// </summary>
        public static  string GetRegisterCode(string szLicenseCode, string szDeviceKeyCode)
        {

     
        int[] series = new int [16];
        // Adds matching digits modulo 10 and skips the dashes at 4, 9 and 14; for example, 8 and 5
        // give 3.
        series[0] = (Int32.Parse(szLicenseCode.Substring(0, 1)) + Int32.Parse(szDeviceKeyCode.Substring(0, 1))) % 10;
        series[1] = (Int32.Parse(szLicenseCode.Substring(1, 1)) + Int32.Parse(szDeviceKeyCode.Substring(1, 1))) % 10;
        series[2] = (Int32.Parse(szLicenseCode.Substring(2, 1)) + Int32.Parse(szDeviceKeyCode.Substring(2, 1))) % 10;
        series[3] = (Int32.Parse(szLicenseCode.Substring(3, 1)) + Int32.Parse(szDeviceKeyCode.Substring(3, 1))) % 10;
        series[4] = (Int32.Parse(szLicenseCode.Substring(5, 1)) + Int32.Parse(szDeviceKeyCode.Substring(5, 1))) % 10;
        series[5] = (Int32.Parse(szLicenseCode.Substring(6, 1)) + Int32.Parse(szDeviceKeyCode.Substring(6, 1))) % 10;
        series[6] = (Int32.Parse(szLicenseCode.Substring(7, 1)) + Int32.Parse(szDeviceKeyCode.Substring(7, 1))) % 10;
        series[7] = (Int32.Parse(szLicenseCode.Substring(8, 1)) + Int32.Parse(szDeviceKeyCode.Substring(8, 1))) % 10;
        series[8] = (Int32.Parse(szLicenseCode.Substring(10, 1)) + Int32.Parse(szDeviceKeyCode.Substring(10, 1))) % 10;
        series[9] = (Int32.Parse(szLicenseCode.Substring(11, 1)) + Int32.Parse(szDeviceKeyCode.Substring(11, 1))) % 10;
        series[10] = (Int32.Parse(szLicenseCode.Substring(12, 1)) + Int32.Parse(szDeviceKeyCode.Substring(12, 1))) % 10;
        series[11] = (Int32.Parse(szLicenseCode.Substring(13, 1)) + Int32.Parse(szDeviceKeyCode.Substring(13, 1))) % 10;
        series[12] = (Int32.Parse(szLicenseCode.Substring(15, 1)) + Int32.Parse(szDeviceKeyCode.Substring(15, 1))) % 10;
        series[13] = (Int32.Parse(szLicenseCode.Substring(16, 1)) + Int32.Parse(szDeviceKeyCode.Substring(16, 1))) % 10; 
        series[14] = (Int32.Parse(szLicenseCode.Substring(17, 1)) + Int32.Parse(szDeviceKeyCode.Substring(17, 1))) % 10; 
        series[15] = (Int32.Parse(szLicenseCode.Substring(18, 1)) + Int32.Parse(szDeviceKeyCode.Substring(18, 1))) % 10;

        int [] reg_series = new int[16];
        // XOR of two digits can reach 15, so % 10 keeps one digit; for example, 9 ^ 6 = 15 becomes
        // 5.
        reg_series[0] = (series[0] ^ series[4]) % 10;
        reg_series[1] = (series[1] ^ series[5]) % 10;
        reg_series[2] = (series[2] ^ series[6]) % 10;
        reg_series[3] = (series[3] ^ series[7]) % 10;
        // The second group passes through unchanged and serves as the XOR key for the first, third
        // and fourth groups.
        reg_series[4] = series[4];
        reg_series[5] = series[5];
        reg_series[6] = series[6];
        reg_series[7] = series[7];


        reg_series[8] = (series[8] ^ series[4]) % 10;
        reg_series[9] = (series[9] ^ series[5]) % 10;
        reg_series[10] = (series[10] ^ series[6]) % 10;
        reg_series[11] = (series[11] ^ series[7]) % 10;
        reg_series[12] = (series[12] ^ series[4]) % 10;
        reg_series[13] = (series[13] ^ series[5]) % 10;
        reg_series[14] = (series[14] ^ series[6]) % 10;
        reg_series[15] = (series[15] ^ series[7]) % 10;
        return (reg_series[0].ToString() + reg_series[1].ToString() + 
            reg_series[2].ToString() + reg_series[3].ToString() + 
            "-" + reg_series[4].ToString() + reg_series[5].ToString() + reg_series[6].ToString() + 
            reg_series[7].ToString() + "-" + reg_series[8].ToString() + reg_series[9].ToString() + 
            reg_series[10].ToString() + reg_series[11].ToString() + "-" + reg_series[12].ToString()
            + reg_series[13].ToString() + reg_series[14].ToString() + reg_series[15].ToString());
        }

        /// <summary>
        /// Reads exactly the first 14 characters, so a shorter identifier throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static string GenDeviceCodeFromUUID(string szDeviceUDID)
        {
      
        int[] deviceid_series = new int[14];
        int chksum2 = 0;
        int chksum1 = 0;
        string szDeviceKeyCode = ""; 
        int i = 0;
        while (i < 14)
        {

            // Dashes before indices 4, 8 and 12 make a 17-character "dddd-dddd-dddd-dd".
            if (i == 4 || i == 8 || i == 12) //pattern
                szDeviceKeyCode += "-";

            // Characters from 'A' upward become (code − 65) % 10, so 'C' and 'M' both give 2. Any
            // other character is copied as is and must be a digit, or the checksum parse throws.
            if (szDeviceUDID[i] >= 'A') //pattern
            {
                deviceid_series[i] = (szDeviceUDID[i] - 65) % 10;
                szDeviceKeyCode += deviceid_series[i]; //pattern
            }
            else
            {
                szDeviceKeyCode += szDeviceUDID[i]; //pattern
            }

            
            i++;
        }
       
        // Appending both checksums brings the key to 19 characters, the same layout
        // GetRegisterCode expects.
        chksum1 = GetSerialChkSum1(szDeviceKeyCode);
        chksum2 = GetSerialChkSum2(szDeviceKeyCode);
        szDeviceKeyCode += chksum1.ToString("0");
        szDeviceKeyCode += chksum2.ToString("0");

        return szDeviceKeyCode;
        }

 
        /// <summary>
        /// Sums the digits at positions 0, 2, 5, 7, 10, 12 and 15 and keeps the last digit.
        /// </summary>
        private static int GetSerialChkSum1(string szSerial)
        {

            int sum = Int32.Parse(szSerial.Substring(0, 1)) + Int32.Parse(szSerial.Substring(2, 1)) +
                      Int32.Parse(szSerial.Substring(5, 1)) + Int32.Parse(szSerial.Substring(7, 1)) +
                      Int32.Parse(szSerial.Substring(10, 1)) + Int32.Parse(szSerial.Substring(12, 1)) + Int32.Parse(szSerial.Substring(15, 1));
            return sum % 10;
        }

        /// <summary>
        /// Uses the odd positions 1, 3, 6, 8, 11, 13 and 16.
        /// </summary>
        private static int GetSerialChkSum2(string szSerial)
        {

            int sum = Int32.Parse(szSerial.Substring(1, 1)) + Int32.Parse(szSerial.Substring(3, 1)) +
                     Int32.Parse(szSerial.Substring(6, 1)) + Int32.Parse(szSerial.Substring(8, 1)) +
                     Int32.Parse(szSerial.Substring(11, 1)) + Int32.Parse(szSerial.Substring(13, 1)) + Int32.Parse(szSerial.Substring(16, 1));
            return sum % 10;
        }
    }
}
