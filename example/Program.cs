/*
 * Runs the library end to end from the command line. It makes license codes from a product code
 * and a device key code from a device identifier, then joins the first license code with that key
 * into a register code.
 */
using System;
using pRoMiSeLicenseLib;

namespace pRoMiSeLicenseExample
{
    public class Program
    {
        public static void Main(string[] args)
        {
            // Needs two arguments, the product code and then the device identifier; with fewer,
            // the array index throws before anything prints.
            string szProductCode = args[0];
            string szDeviceUDID = args[1];

            string szLicenseCode = LicenseManager.GenerateLicenseCodeFromProductCode(szProductCode);
            Console.WriteLine("License code:    " + szLicenseCode);

            string[] szLicenseArr = LicenseManager.GenerateListLicenseCodeFromProductCode(szProductCode, 3);
            Console.WriteLine("License codes:   " + String.Join(" ", szLicenseArr));

            string szDeviceKeyCode = LicenseManager.GenDeviceCodeFromUUID(szDeviceUDID);
            Console.WriteLine("Device key code: " + szDeviceKeyCode);

            Console.WriteLine("Register code:   " + LicenseManager.GetRegisterCode(szLicenseCode, szDeviceKeyCode));
        }
    }
}
