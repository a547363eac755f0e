// An action queued on a scene object until its walk ends (_360: 1 walking, 2 arrived).
public class Message
{
	public int _20;
	public int _360;
	public Player _462;
	public SceneObj _523;
	public Anim _47;
	public int _463 = -1;
	public int _464;
	public SubObj m_subObj;
	public Obj m_objA;
	public Obj m_objB;
	public bool m_twice;
	public SceneLabel m_label;
	public SceneDoor m_door;
	public string m_post = "";
	public string _34 = "";
	public int _440;
	public Goal _465;
	public int _466;
}
