using System.Collections.Generic;

/// <summary>
/// Reply of get_config.jsp: the multiplayer version, the product configurations and the named
/// switches that GVariable.Get reads, e.g. {"Variables":{"AndroidVersion":"1.0.0"}}.
/// </summary>
public class ConfigVariableReply
{
	public double MultiVersion;
	public ProductConfiguration[] ProductConfig = new ProductConfiguration[0];
	public Dictionary<string, string> Variables = new Dictionary<string, string>();
	public string Error;
}
