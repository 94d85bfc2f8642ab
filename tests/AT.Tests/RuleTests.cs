/*
 * Unit checks of rules below the screens, plus two handler checks against a back end. RuleTests
 * covers ConfigManager defaults and their round trip through a file, password hashing, the JSON
 * decoder and encoder, and IPv4 validation. ReaderTests feeds scanner input through
 * Symbol.DeviceInput to three barcode reader classes. It waits up to 15 seconds on events that
 * their tag and trigger handlers set. HandlerRuleTests inherits JobTest for its own back end and
 * checks that the login and verify-case handlers return false on refusal.
 */
using System.Collections;
using System.IO;
using System.Threading;
using AT.SAL;
using BAL;
using Data;
using DorroTix;
using Xunit;

namespace AT.Tests
{
    public class RuleTests
    {
        [Fact]
        public void ConfigManagerKeepsItsValuesAndReloadsThemFromTheFile()
        {
            // GetTempFileName creates the file, so it is deleted at once and ConfigManager starts
            // with no file and shows its defaults.
            string path = Path.GetTempFileName();
            File.Delete(path);
            try
            {
                ConfigManager config = new ConfigManager(path);
                Assert.False(config.Remember);
                Assert.Equal("", config.ShowComplete);
                Assert.Equal("0", config.ReadAttenuation);
                Assert.Equal(SharedResourcePool.CONNECTTIMEOUT, config.TimeOut);

                config.IpAddress = "10.0.0.1";
                // Setting IpAddress twice checks that only the later value is saved.
                config.IpAddress = "10.0.0.2";
                config.PDAId = "HH09";
                config.HHLocType = "depot";
                config.ShowComplete = "1";
                config.Remember = true;
                config.ReadAttenuation = "5";
                Assert.True(config.SaveConfig());

                // A second ConfigManager on the same path rereads the file, so every value below
                // must have been written by SaveConfig.
                ConfigManager reloaded = new ConfigManager(path);
                Assert.Equal("10.0.0.2", reloaded.IpAddress);
                Assert.Equal("HH09", reloaded.PDAId);
                Assert.Equal("depot", reloaded.HHLocType);
                Assert.Equal("1", reloaded.ShowComplete);
                Assert.True(reloaded.Remember);
                Assert.Equal("5", reloaded.ReadAttenuation);
            }
            finally
            {
                // The finally removes the file whether or not an assertion failed.
                File.Delete(path);
            }
        }

        [Fact]
        public void EncodePasswordIsTheLowerCaseMd5Hex()
        {
            // Compared as a lower-case hex string of the password used by the login tests.
            Assert.Equal("01aaacfa5159477ac1c6c3a1a7b2de18", Util.EncodePassword("admin123"));
        }

        [Fact]
        public void JsonDecodesObjectsArraysAndValuesAsTheHandlersReadThem()
        {
            Hashtable hash = (Hashtable)JSON.JsonDecode(
                "{\"type\":\"Success\",\"count\":12,\"ok\":true,\"none\":null,\"created_time\":\"2015-01-02T03:04:05\"," +
                "\"Products\":[{\"type\":\"Case\",\"count\":3},\"x\"]}");
            Assert.Equal("Success", hash["type"]);
            // The number may decode as a type other than int, so it is checked through
            // Convert.ToInt32 and through ToString rather than as a boxed int.
            Assert.Equal(12, System.Convert.ToInt32(hash["count"]));
            Assert.Equal("12", hash["count"].ToString());
            Assert.Equal(true, hash["ok"]);
            // A JSON null keeps its key with a null value, so both ContainsKey and the null lookup
            // hold.
            Assert.True(hash.ContainsKey("none"));
            Assert.Null(hash["none"]);
            // A date-like string is left as a string and not parsed.
            Assert.Equal("2015-01-02T03:04:05", hash["created_time"]);
            // Arrays decode to ArrayList and an object inside one to Hashtable, which is how the
            // handlers cast them.
            ArrayList products = (ArrayList)hash["Products"];
            Assert.Equal(2, products.Count);
            Assert.Equal("3", ((Hashtable)products[0])["count"].ToString());
            Assert.Equal("x", products[1]);

            // Truncated or non-JSON input returns null instead of throwing.
            Assert.Null(JSON.JsonDecode("{\"type\":"));
            Assert.Null(JSON.JsonDecode("not json"));
        }

        [Fact]
        public void JsonEncodesWhatItDecodesBack()
        {
            Hashtable hash = new Hashtable();
            hash.Add("casebarcode", "890101000006");
            hash.Add("shcount", 2);
            hash.Add("shcode", new ArrayList { "10100000006000001", "10199999999000001" });

            // Encoding and then decoding must give back the string, the number and the list of
            // strings unchanged.
            Hashtable back = (Hashtable)JSON.JsonDecode(JSON.JsonEncode(hash));
            Assert.Equal("890101000006", back["casebarcode"]);
            Assert.Equal(2, System.Convert.ToInt32(back["shcount"]));
            Assert.Equal(new ArrayList { "10100000006000001", "10199999999000001" }, (ArrayList)back["shcode"]);
        }

        [Theory]
        [InlineData("127.0.0.1", true)]
        [InlineData("255.255.255.255", true)]
        [InlineData("300.1.1.1", false)]
        [InlineData("abc", false)]
        [InlineData("1.2.3", false)]
        [InlineData("1.2.3.4.5", false)]
        [InlineData("1..2.3", false)]
        [InlineData(" 1.2.3.4", false)]
        [InlineData("127.0.0.1:8080", false)]
        public void ValidateIPTakesOnlyABareIPv4Address(string ip, bool valid)
        {
            // Only four dot-separated numbers from 0 to 255 with nothing around them pass; a port,
            // a leading space, an empty part, 300, or three or five parts all fail.
            Assert.Equal(valid, new Validation().ValidateIP(ip));
        }
    }

    public class ReaderTests
    {
        [Fact]
        public void AtidAndBarcode2ReadersHandAScannedBarcodeToTheirTagHandlers()
        {
            // no context: the device stand-in calls these readers back on the pulling thread, not the thread pool
            SynchronizationContext.SetSynchronizationContext(null);
            // Both readers take the same fed input, so one Feed must reach both tag handlers.
            TelbenoATIDBarcodeReader atid = new TelbenoATIDBarcodeReader();
            TelbenoSymbolBarcode2Reader barcode2 = new TelbenoSymbolBarcode2Reader();
            string atidTag = null, barcode2Tag = null;
            ManualResetEvent atidRead = new ManualResetEvent(false), barcode2Read = new ManualResetEvent(false);
            try
            {
                // Open returns 0 on success, and the next test shows -1 when it fails.
                Assert.Equal(0, atid.Open());
                atid.SetTagIdEventHandler(tagId => { atidTag = tagId[0]; atidRead.Set(); });
                atid.StartScan();
                Assert.Equal(0, barcode2.Open());
                barcode2.SetTagIdEventHandler(tagId => { barcode2Tag = tagId[0]; barcode2Read.Set(); });
                // The Barcode2 reader reads only after StartScan, so its trigger handler starts a
                // scan when the trigger fires.
                barcode2.SetTriggerEventHandler(state => barcode2.StartScan());

                Symbol.DeviceInput.Feed("890101000006");

                // Each wait is bounded at 15 seconds, so a handler that is never called fails with
                // the message instead of hanging the run.
                Assert.True(atidRead.WaitOne(15000), "the ATID reader's tag handler was not called");
                Assert.True(barcode2Read.WaitOne(15000), "the Barcode2 reader's tag handler was not called");
                Assert.Equal("890101000006", atidTag);
                Assert.Equal("890101000006", barcode2Tag);
            }
            finally
            {
                atid.Close();
                barcode2.Close();
                barcode2.Dispose();
            }
        }

        [Fact]
        public void Barcode2ReaderFailsToOpenAMissingDeviceAndReopensWithOneScannerOnly()
        {
            SynchronizationContext.SetSynchronizationContext(null);
            TelbenoSymbolBarcode2Reader reader = new TelbenoSymbolBarcode2Reader();
            int reads = 0;
            ManualResetEvent released = new ManualResetEvent(false);
            try
            {
                // BarcodeType 1 makes Open fail with -1, and BarcodeType 0 then opens.
                reader.BarcodeType = 1;
                Assert.Equal(-1, reader.Open());
                reader.BarcodeType = 0;
                Assert.Equal(0, reader.Open());
                reader.StartScan();
                // Closing after a StartScan and opening again must leave a single scanner, which
                // the single read below shows.
                reader.Close();
                Assert.Equal(0, reader.Open());
                reader.SetTagIdEventHandler(tagId => reads++);
                // State 0 is the trigger release that ends the wait, and any other state starts a
                // scan.
                reader.SetTriggerEventHandler(state => { if (state == 0) released.Set(); else reader.StartScan(); });

                Symbol.DeviceInput.Feed("890101000006");

                Assert.True(released.WaitOne(15000), "the trigger was not released");
                // One fed barcode must give exactly one tag event.
                Assert.Equal(1, reads);
            }
            finally
            {
                reader.Close();
                reader.Dispose();
            }
        }

        [Fact]
        public void ACameraScanThenATriggerPullHandsTheBarcodeOnOnce()
        {
            SynchronizationContext.SetSynchronizationContext(null);
            TelbenoSymbolBarcodeReader reader = new TelbenoSymbolBarcodeReader();
            int reads = 0;
            ManualResetEvent released = new ManualResetEvent(false);
            try
            {
                reader.SetTagIdEventHandler(tagId => reads++);
                reader.SetTriggerEventHandler(state => { if (state == 0) released.Set(); else reader.StartScan(); });
                // A camera scan is started before the feed, and the trigger pull then starts a
                // normal scan, yet the barcode must reach the tag handler only once.
                reader.StartCamScan();

                Symbol.DeviceInput.Feed("890101000006");

                Assert.True(released.WaitOne(15000), "the trigger was not released");
                Assert.Equal(1, reads);
            }
            finally
            {
                reader.Close();
                reader.Dispose();
            }
        }
    }

    public class HandlerRuleTests : JobTest
    {
        [Fact]
        public void LoginRefusalPutsTheServersErrInError()
        {
            // A refusal returns false and leaves the server's error text in
            // SharedResourcePool.Error.
            Assert.False(new LogIn().Authenticate("admin", "wrong"));
            Assert.Equal("Invalid user ID or password.", SharedResourcePool.Instance.Error);
            // A null password also returns false.
            Assert.False(new LogIn().Authenticate("admin", null));
        }

        [Fact]
        public void VerifyCaseRefusesAnUnknownPermit()
        {
            VerificationHandler handler = new VerificationHandler();
            // The back end knows IM3001 but not IM9999.
            Assert.True(handler.GetVerifyCase("IM3001", "IM"));
            Assert.False(handler.GetVerifyCase("IM9999", "IM"));
        }
    }
}
