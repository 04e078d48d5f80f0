/// <summary>
/// The player's chosen number plate (area, code and number) as the plate screen saved it.
/// </summary>
public static class NumberPlateSetter
{
	public static string player_Area_plate
	{
		get { return PlayerPrefsWrapper.GetString("PlateArea", "Dubai"); }
	}

	public static string player_code_plate
	{
		get { return PlayerPrefsWrapper.GetString("PlateCode", string.Empty); }
	}

	public static string player_number_plate
	{
		get { return PlayerPrefsWrapper.GetString("PlateNumber", string.Empty); }
	}
}
