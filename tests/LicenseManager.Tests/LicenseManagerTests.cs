/*
 * Checks the license library with xUnit. License codes are random, so they are tested against
 * their rules rather than fixed values, while device key and register codes are pinned to exact
 * outputs. A shared helper holds the license-code rules that both generator tests use.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace pRoMiSeLicenseLib.Tests
{
    public class LicenseManagerTests
    {
        /// <summary>
        /// Four groups of four decimal digits joined by hyphens; register codes must have this
        /// shape too.
        /// </summary>
        private const string CodeShape = @"^\d{4}-\d{4}-\d{4}-\d{4}$";

        // Shape, product code from the first two groups, and the two check digits at the end.
        private static void AssertValidLicenseCode(string szLicenseCode, string szProductCode)
        {
            Assert.Matches(CodeShape, szLicenseCode);
            // Both groups are parsed as decimal numbers and XORed: 0040 and 0002 give 42, which
            // matches product code 0042 because parsing drops leading zeros.
            Assert.Equal(Int32.Parse(szProductCode), Int32.Parse(szLicenseCode.Substring(0, 4)) ^ Int32.Parse(szLicenseCode.Substring(5, 4)));

            string szDigits = szLicenseCode.Replace("-", "");
            int chksum1 = 0;
            int chksum2 = 0;
            // The first fourteen digits feed two sums by position. For 1234-5678-9012-34xx, even
            // positions sum to 29 and odd positions to 26, so the code must end in 96.
            for (int i = 0; i < 14; i++)
            {
                if (i % 2 == 0) chksum1 += szDigits[i] - '0';
                else chksum2 += szDigits[i] - '0';
            }
            Assert.Equal(chksum1 % 10, szDigits[14] - '0');
            Assert.Equal(chksum2 % 10, szDigits[15] - '0');
        }

        [Fact]
        public void LicenseCodeHoldsProductCodeAndCheckDigits()
        {
            // Codes are random: every one of many must follow the rules.
            for (int i = 0; i < 200; i++)
            {
                AssertValidLicenseCode(LicenseManager.GenerateLicenseCodeFromProductCode("0042"), "0042");
            }
        }

        [Fact]
        public void ListHoldsAsManyValidCodesAsAsked()
        {
            string[] szLicenseArr = LicenseManager.GenerateListLicenseCodeFromProductCode("1234", 3);

            Assert.Equal(3, szLicenseArr.Length);
            foreach (string szLicenseCode in szLicenseArr)
            {
                AssertValidLicenseCode(szLicenseCode, "1234");
            }
        }

        [Theory]
        [InlineData("A1B2C3D4E5F6A7B8", "0112-2334-4556-0758")]
        [InlineData("abcdef0123456789", "2345-6701-2345-6741")]
        public void DeviceKeyCodeFromUDID(string szDeviceUDID, string szDeviceKeyCode)
        {
            Assert.Equal(szDeviceKeyCode, LicenseManager.GenDeviceCodeFromUUID(szDeviceUDID));
        }

        [Fact]
        public void RegisterCodeFromLicenseAndDeviceKey()
        {
            // The exact expected output fixes the combination rule for these inputs.
            Assert.Equal("5135-7890-5135-0000", LicenseManager.GetRegisterCode("1234-5678-9012-3456", "1111-2222-3333-4444"));
        }

        [Fact]
        public void RegisterCodeFromGeneratedCodes()
        {
            string szLicenseCode = LicenseManager.GenerateLicenseCodeFromProductCode("1234");
            string szDeviceKeyCode = LicenseManager.GenDeviceCodeFromUUID("A1B2C3D4E5F6A7B8");

            Assert.Matches(CodeShape, LicenseManager.GetRegisterCode(szLicenseCode, szDeviceKeyCode));
        }
    }
}
