/*
 * Plain data holders with public fields and no logic: per-item counts and an ads flag for
 * consumables, store receipt records with a status code, token request, reply and verification
 * shapes, and receipt lists for verification. Most reply types carry an Error string next to their
 * data.
 */
using System.Collections.Generic;
using P31RestKit;
using Prime31;

public class ConsumableReturn
{
	public int Nos;
	public int Smoke;
	public int Effect;
	public int DriftClub;
	public int EventPremium;
	public int EventGold;
	public int EventPlatium;
	public int SoccerArena;
	
	public bool EnableAds;
	
	public string Error;
}


public class InAppReciept
{
	public string ProductID;
	public string Message;
	public string Reciept;
	public int Status;
}

/// <summary>
/// Same four fields as InAppReciept, plus a products list.
/// </summary>
public class InAppRecieptV1
{
	public string ProductID;
	public string Message;
	public string Reciept;
	public int Status;
	
	
	public List<string>  products;
}

public class TokenInput
{
	public string Token;
	public string Car;
}

public class TokenReply
{
	public string Token;
	public bool Vip;
	public bool SandKing;
	public bool Beast;
	public bool ClubCar;
	public string Duration;
	
	public string Error;
}

public class TokenVerify
{
	public string Token;
	public int Valid;
	
	public string Error;
}

public class TokenVerifyReply
{
	public TokenVerify Token;
	/// <summary>
	/// Typed as object, so this class puts no shape on param.
	/// </summary>
	public object param;
}

public class InAppReciepts
{
	public List<InAppRecieptV1> Reciepts;
}

public class VerificationReply
{
	public List<InAppRecieptV1> Products;
	
	public string Error;
}
