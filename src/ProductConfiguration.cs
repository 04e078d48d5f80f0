/// <summary>
/// A product's settings from the server config (ConfigVariableReply.ProductConfig): a car's
/// configuration (CarConfiguration: id, ad counts) plus how often it may be shared for a reward.
/// </summary>
public class ProductConfiguration : CarConfiguration
{
	public int maxShareCount;
}
