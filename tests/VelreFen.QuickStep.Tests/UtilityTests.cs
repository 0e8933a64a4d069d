/*
 * Tests helpers around BlockDefinitionBase and marshaling.
 * RuntimeWrapperStub.MakeTestMockBlockInstanceDllInfo builds block info either with a ready
 * runtime wrapper or with a Moq Mock<IRuntimeWrapper> handed out through out. With the mock, a
 * test can set up answers and verify which wrapper calls the block made. ArrayMarshaler<T> is
 * checked for its native layout, an Int32 count followed by the elements, and for null and empty
 * arrays. MessageMarshaler.ConvertParams is checked writing mixed values one after another into a
 * byte buffer, and Resource.Handler.Copy writing embedded resources into a folder.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Moq;
using VelreFen.QuickStep.Abstraction.Enumerations;
using VelreFen.QuickStep.Abstraction.Runtime;
using VelreFen.QuickStep.Common;
using VelreFen.QuickStep.Common.Marshaler;
using VelreFen.QuickStep.Common.Runtime;
using VelreFen.QuickStep.Common.Structs;
using Xunit;

namespace VelreFen.QuickStep.Tests
{
    public class UtilityTests
    {
        /// <summary>
        /// Matches VisaQueryConn, including its ref string, so that a Moq Callback can assign the
        /// reply; Action delegates cannot take ref parameters.
        /// </summary>
        private delegate void QueryCallback(int id, string writeStr, ref string readStr, int readLength);

        [Fact]
        public void StubFactoryRunsABlockWithEmulatedVisa()
        {
            // With this overload the block ends up in emulation at Debug level, as the last two
            // assertions show.
            var block = new BlockDefinitionBase(RuntimeWrapperStub.MakeTestMockBlockInstanceDllInfo("U1", "U1Name"));
            int id = -1;
            string reply = "";

            // The emulated open returns 0 and session id 1 without using the address.
            Assert.Equal(0, block.VisaOpen("TCPIP0::127.0.0.1::5025::SOCKET", ref id));
            Assert.Equal(1, id);
            Assert.Equal(0, block.VisaQuery(id, "*IDN?", ref reply, 1024, "Emulated,IDN"));
            Assert.Equal("Emulated,IDN", reply);
            block.SendLogConsole(eLogLevel.Debug, "logged");
            block.SendLogExecution("executed");
            Assert.Equal(eLogLevel.Debug, block.GetBlockLogLevel());
            Assert.True(block.GetEmulationMode());
        }

        [Fact]
        public void MockFactoryLetsTheTestSetUpAResultAndVerifyTheBlocksCalls()
        {
            var block = new BlockDefinitionBase(RuntimeWrapperStub.MakeTestMockBlockInstanceDllInfo("U1", "U1Name", eLogLevel.Debug, true, out Mock<IRuntimeWrapper> mock));
            mock.Setup(w => w.GetGlobalScpiDebugLevel()).Returns(1);
            string reply = "";

            // In emulation, the query logs the written command and the emulated reply as execution
            // logs, each exactly once, and never reaches VisaQueryConn.
            block.VisaQuery(1, "*IDN?", ref reply, 1024, "Emulated,IDN");

            mock.Verify(w => w.SendLogExecution("Emulation mode write: *IDN?"), Times.Once());
            mock.Verify(w => w.SendLogExecution("Emulation mode read: Emulated,IDN"), Times.Once());
            mock.Verify(w => w.VisaQueryConn(It.IsAny<int>(), It.IsAny<string>(), ref It.Ref<string>.IsAny, It.IsAny<int>()), Times.Never());
        }

        [Fact]
        public void MockedBlockOutsideEmulationForwardsVisaAndSplitsTheOpenTimeout()
        {
            var block = new BlockDefinitionBase(RuntimeWrapperStub.MakeTestMockBlockInstanceDllInfo("U1", "U1Name", eLogLevel.Debug, false, out Mock<IRuntimeWrapper> mock));
            // The setup matches only session 3, "*IDN?" and length 64, and the callback writes the
            // reply through the ref argument.
            mock.Setup(w => w.VisaQueryConn(3, "*IDN?", ref It.Ref<string>.IsAny, 64))
                .Callback(new QueryCallback((int i, string w, ref string r, int l) => r = "Instrument,IDN"))
                .Returns(0);
            int id = 0;
            string reply = "";

            // "DEV/500" is split at the slash into the resource "DEV" and a timeout of 500 passed
            // as uint, as the final Verify checks.
            block.VisaOpen("DEV/500", ref id);
            // Outside emulation the emulated text is ignored, and the reply comes from the
            // wrapper's callback.
            Assert.Equal(0, block.VisaQuery(3, "*IDN?", ref reply, 64, "Emulated,IDN"));

            Assert.Equal("Instrument,IDN", reply);
            mock.Verify(w => w.VisaOpenConn("DEV", ref It.Ref<int>.IsAny, 500u), Times.Once());
        }

        [Fact]
        public void ArrayMarshalerRoundTripsPrimitivesAndPackedStructs()
        {
            var ints = new ArrayMarshaler<int>();
            IntPtr pInts = ints.MarshalManagedToNative(new[] { 7, -2, 9 });
            try
            {
                // The count sits at offset 0 and the elements start at offset 4, so the third int
                // is at 4 + 2 * 4 = 12.
                Assert.Equal(3, Marshal.ReadInt32(pInts));
                Assert.Equal(9, Marshal.ReadInt32(pInts, 12));
                Assert.Equal(new[] { 7, -2, 9 }, (int[])ints.MarshalNativeToManaged(pInts));
            }
            finally
            {
                // The native memory is freed in finally, so it is released even when an assertion
                // fails.
                ints.CleanUpNativeData(pInts);
            }

            var results = new ArrayMarshaler<SendLogResultDoubleType>();
            var input = new[]
            {
                new SendLogResultDoubleType { resulttype = 1, column = "Power", unit = "dBm", digits = 2, resultdouble = -3.25 },
                new SendLogResultDoubleType { resulttype = 2, column = "Freq", unit = "Hz", digits = 0, resultdouble = 1e9 }
            };
            IntPtr pResults = results.MarshalManagedToNative(input);
            try
            {
                // 526 bytes per packed record: the second record's double sits at 4 + 526 + 518.
                Assert.Equal(1e9, BitConverter.Int64BitsToDouble(Marshal.ReadInt64(pResults, 4 + 526 + 518)));
                var output = (SendLogResultDoubleType[])results.MarshalNativeToManaged(pResults);
                // Equal compares the structs field by field, so the strings, digits and doubles
                // must all survive the round trip.
                Assert.Equal(input, output);
            }
            finally
            {
                results.CleanUpNativeData(pResults);
            }
        }

        [Fact]
        public void ArrayMarshalerMapsNullAndEmpty()
        {
            var ints = new ArrayMarshaler<int>();
            // Null maps to IntPtr.Zero and back to null. An empty array still gets a native block,
            // which reads back as empty and is freed like any other.
            Assert.Equal(IntPtr.Zero, ints.MarshalManagedToNative(null));
            Assert.Null(ints.MarshalNativeToManaged(IntPtr.Zero));
            IntPtr pEmpty = ints.MarshalManagedToNative(new int[0]);
            try
            {
                Assert.Empty((int[])ints.MarshalNativeToManaged(pEmpty));
            }
            finally
            {
                ints.CleanUpNativeData(pEmpty);
            }
        }

        [Fact]
        public void ConvertParamsPacksMixedValuesAtARunningIndex()
        {
            var bytes = new byte[24];
            // Worked layout: the int 1 fills bytes 0 to 3, true becomes 1 at byte 4, 2.5 fills
            // bytes 5 to 12, "ab" plus a closing zero fills bytes 13 to 15, -1 as a short fills
            // bytes 16 to 17, and byte 18 is left untouched.
            MessageMarshaler.ConvertParams(bytes, 1, true, 2.5, "ab", (short)-1);

            Assert.Equal(1, BitConverter.ToInt32(bytes, 0));
            Assert.Equal(1, bytes[4]);
            Assert.Equal(2.5, BitConverter.ToDouble(bytes, 5));
            Assert.Equal(new byte[] { (byte)'a', (byte)'b', 0 }, bytes[13..16]);
            Assert.Equal(-1, BitConverter.ToInt16(bytes, 16));
            Assert.Equal(0, bytes[18]);
        }

        [Fact]
        public void ConvertParamsSkipsNullAndUnhandledTypesAndTakesCharsAsOneByte()
        {
            var bytes = new byte[8];
            // Null, the byte 9 and the float 1.5f write nothing. The chars take one byte each, and
            // 7u takes four little-endian bytes at indexes 2 to 5.
            MessageMarshaler.ConvertParams(bytes, null, (byte)9, 1.5f, 'x', 'y', 7u);

            Assert.Equal(new byte[] { (byte)'x', (byte)'y', 7, 0, 0, 0, 0, 0 }, bytes);
        }

        [Fact]
        public void ConvertParamsCopiesTheBytesAnIntPtrAddresses()
        {
            var bytes = new byte[2 + IntPtr.Size];
            IntPtr native = Marshal.AllocHGlobal(IntPtr.Size);
            try
            {
                for (int i = 0; i < IntPtr.Size; i++)
                    Marshal.WriteByte(native, i, (byte)(0x10 + i));
                // The ushort 0x0201 is written little-endian as 1, 2. The IntPtr contributes the
                // IntPtr.Size bytes found at its address, not the pointer value.
                MessageMarshaler.ConvertParams(bytes, (ushort)0x0201, native);

                Assert.Equal(new byte[] { 1, 2 }, bytes[..2]);
                for (int i = 0; i < IntPtr.Size; i++)
                    Assert.Equal(0x10 + i, bytes[2 + i]);
            }
            finally
            {
                Marshal.FreeHGlobal(native);
            }
        }

        [Fact]
        public void ConvertParamsThrowsOnOverflowKeepingEarlierValues()
        {
            var bytes = new byte[6];
            // The int 5 fills bytes 0 to 3. The long needs 8 bytes from index 4 but only 2 remain,
            // so ArgumentException is thrown and the int already written stays.
            Assert.Throws<ArgumentException>(() => MessageMarshaler.ConvertParams(bytes, 5, 1L));
            Assert.Equal(5, BitConverter.ToInt32(bytes, 0));
        }

        [Fact]
        public void ResourceCopyWritesDistAndAssetsFolders()
        {
            var info = RuntimeWrapperStub.MakeTestMockBlockInstanceDllInfo("U4", "U4Name");
            info.BlockTypeName = "Demo";
            var block = new BlockDefinitionBase(info);
            // A unique temporary folder per run, removed in finally.
            string to = Path.Combine(Path.GetTempPath(), "u4-" + Guid.NewGuid().ToString("N"));
            try
            {
                string dist = Path.Combine(to, "QuickStep", "U4", "dist");
                Directory.CreateDirectory(dist);
                // The pre-written file is longer than the resource, so the exact content check
                // below shows that the copy replaces the whole file.
                File.WriteAllText(Path.Combine(dist, "readme.txt"), "an older and longer content");

                // Files land under QuickStep, then the block id U4, then dist below the target,
                // taken from the resources of this test assembly.
                Common.Resource.Handler.Copy(block, typeof(UtilityTests).Assembly, to);

                Assert.Equal("readme\n", File.ReadAllText(Path.Combine(dist, "readme.txt")));
                Assert.Equal("logo\n", File.ReadAllText(Path.Combine(dist, "assets", "logo.png")));
                // Only QuickStep sits at the top, and exactly two files exist in all: readme.txt
                // and assets/logo.png.
                Assert.Equal(new[] { "QuickStep" }, Array.ConvertAll(Directory.GetFileSystemEntries(to), Path.GetFileName));
                Assert.Equal(2, Directory.GetFiles(to, "*", SearchOption.AllDirectories).Length);
            }
            finally
            {
                if (Directory.Exists(to))
                    Directory.Delete(to, true);
            }
        }
    }
}
