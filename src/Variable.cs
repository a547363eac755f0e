// A script variable: its name and its value, always text.
public class Variable
{
	public string _358 = "";
	public string _376 = "0";
}
