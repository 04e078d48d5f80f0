/// <summary>
/// What a report sent through DriftClubManager.Report is about; the value goes to the server.
/// </summary>
public enum ReportType
{
	REPORT_CHAT_CONTENT = 1,
	REPORT_OTHERS = 2,
}
