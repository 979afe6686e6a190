/*
 * Writes a brightness and an SMBus register byte through the SUSI library, and checks that each
 * reads back unchanged between init and uninit.
 */
using SUSI.Library;
using Xunit;

namespace Tests
{
    [Collection("Hardware file")]
    public class SusiTests
    {
        [Fact]
        public unsafe void ValuesSetAreReadBack()
        {
            Assert.True(SUSI_DLL.SusiDllInit());

            byte bright = 0;
            Assert.True(SUSI_VC.SusiVCSetBright(77));
            Assert.True(SUSI_VC.SusiVCGetBright(ref bright));
            Assert.Equal(77, bright);

            byte value = 0;
            Assert.True(SUSI_SMBus.SusiSMBusWriteByte(0x2C, 0x07, 0x9E));
            // &value takes the address of a local, which is why the method is marked unsafe.
            Assert.True(SUSI_SMBus.SusiSMBusReadByte(0x2C, 0x07, &value));
            Assert.Equal(0x9E, value);

            Assert.True(SUSI_DLL.SusiDllUnInit());
        }
    }
}
