using WelreRio.Runtime.CompilerServices;
using Xunit;

public class UnsafeTests
{
    [Fact]
    public void OffsetsMoveByBytesAndByElements()
    {
        int[] values = { 10, 20, 30, 40 };
        ref int third = ref Unsafe.AddByteOffset(ref values[0], 8u);
        Assert.Equal(30, third);
        Assert.Equal(8, (long)Unsafe.ByteOffset(ref values[0], ref third));
        ref int second = ref Unsafe.Subtract(ref values[3], 2u);
        second = 99;
        Assert.Equal(99, values[1]);
    }
}
