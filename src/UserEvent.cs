// An event trigger: type _20 with parameters _741/_742 ("*" matches any) runs script _53.
public class UserEvent
{
	public int m_type;
	public string m_param1 = "";
	public string m_param2 = "";
	public Script m_script;
}
