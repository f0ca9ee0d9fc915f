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

    // The integer part of a product: a point in one factor only, a zero factor, no point at all.
    [Fact]
    public void StringMultWithDotKeepsTheIntegerPart()
    {
        Assert.Equal("3", Conversion.StringMultWithDot("1.5", "2"));
        Assert.Equal("0", Conversion.StringMultWithDot("0", "7"));
        Assert.Equal("36", Conversion.StringMultWithDot("12", "3"));
    }
}
