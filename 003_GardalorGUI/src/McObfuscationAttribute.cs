/// <summary>
/// An attribute class whose only constructor takes a string and ignores it.
/// </summary>
internal class McObfuscationAttribute : System.Attribute
{
  public McObfuscationAttribute(string dummy) { }
}
