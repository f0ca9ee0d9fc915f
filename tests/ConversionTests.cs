using Xunit;

public class ConversionTests
{
    [Fact]
    public void StringUnitKeepsFourDigitsAndAUnit()
    {
        Assert.Equal("999", Conversion.StringUnit(999));
        Assert.Equal("12,345", Conversion.StringUnit(12345));
        Assert.Equal("1,234K", Conversion.StringUnit(1234567));
        Assert.Equal("12,345M", Conversion.StringUnit(12345678901f));
    }
}
