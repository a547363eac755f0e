// An event trigger: type m_type with parameters m_param1/m_param2 ("*" matches any) runs script m_script.
public class UserEvent
{
	public int m_type;
	public string m_param1 = "";
	public string m_param2 = "";
	public Script m_script;
}
