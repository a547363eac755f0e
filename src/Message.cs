// An action queued on a scene object until its walk ends (m_state: 1 walking, 2 arrived).
public class Message
{
	public int m_type;
	public int m_state;
	public Player m_player;
	public SceneObj m_sceneObj;
	public Anim m_anim;
	public int m_dir = -1;
	public int m_actionFrame;
	public SubObj m_subObj;
	public Obj m_objA;
	public Obj m_objB;
	public bool m_twice;
	public SceneLabel m_label;
	public SceneDoor m_door;
	public string m_post = "";
	public string m_dialog = "";
	public int m_sentenceId;
	public Goal m_goal;
	public int m_goalStateIndex;
}
