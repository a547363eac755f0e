// An event trigger: type _20 with parameters _741/_742 ("*" matches any) runs script _53.
public class UserEvent
{
	public int _20;
	public string _741 = "";
	public string _742 = "";
	public Script _53;
}
