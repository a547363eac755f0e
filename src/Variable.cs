// A script variable: its name and its value, always text.
public class Variable
{
	public string m_name = "";
	public string m_value = "0";
}
