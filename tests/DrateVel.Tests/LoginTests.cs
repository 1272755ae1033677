/*
 * Checks the login form's start state with no USB key present, and the DES round trip.
 */
using Xunit;

namespace DrateVel.Tests
{
    public class LoginTests
    {
        [Fact]
        public void StartWithoutUsbKeyWarnsNoDevice()
        {
            using (PrivovexLogin login = new PrivovexLogin())
            {
                Assert.Equal(610, login.BackgroundImage.Width);
                // With no matching USB device found, the query is expected to return the warning
                // text.
                Assert.Equal("未能找到有效的设备。请接入USBKEY!", login.queryCadreuserById());
            }
        }

        [Fact]
        public void DecryptGivesBackWhatEncryptMadeAndEmptyForOtherText()
        {
            string cipher = FileEncrypt.EncryptDES("用户0001", "<DES_KEY_A>");
            Assert.Equal("用户0001", FileEncrypt.DecryptDES(cipher, "<DES_KEY_A>"));
            // A different key gives an empty string, as do text that is not Base64 and an empty
            // input.
            Assert.Equal("", FileEncrypt.DecryptDES(cipher, "CHANGEME"));
            Assert.Equal("", FileEncrypt.DecryptDES("GBPXV10WJSYS030919", "<DES_KEY_DISK>"));
            Assert.Equal("", FileEncrypt.DecryptDES("", "<DES_KEY_A>"));
        }
    }
}
