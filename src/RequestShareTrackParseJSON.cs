/// <summary>
/// Uses ParseJSON's plain handling, which reads only the shared message fields.
/// </summary>
public class RequestShareTrackParseJSON : ParseJSON
{
}
