// Enums shared by the game. BLEND.DEFAULT is 0: any other value draws additively (GraphicsDevice.Draw).
public enum BLEND { DEFAULT, ADD, SOFTLIGHT }

// Effect targets: the two farbacks and the four masks are consecutive (Scene.Draw adds their index).
public enum FXO { BACK, SCENE_FARBACK, SCENE_FARBACK2, SCENE_MASK0, SCENE_MASK1, SCENE_MASK2, SCENE_MASK3, SCENE_BACK, SCENE_OBJECT, SCENE_MASK, CINEMATIC_IMAGE, CINEMATIC_TEXT }

// Shaders of G.CreateMaterial: the effects', the text's, and those of G's own materials.
public enum SHADER { BCS, COLORIZATION, FIRE, GRAYSCALE, LUT, RAIN, TEXT, COLOR, TEXTURE, SOFTLIGHT, MESH }

// Index of Scene.m_placements: front layers first (hit tests walk upward), drawn from FAR_BACK2 to MA.
public enum PLACEMENT { MA, MB, MC, MD, BACK, FAR_BACK1, FAR_BACK2 }

public enum PACKGROUP { NONE, SCN }

public enum POPUP { DEFAULT, QUESTION }

// Bars when the window is narrower than the game (top/bottom), or wider (left/right).
public enum RATIOLESS { NONE, LETTERBOX, LETTERBOX_TOP, LETTERBOX_BOTTOM }

public enum RATIOGREAT { NONE, LETTERBOX, LETTERBOX_LEFT, LETTERBOX_RIGHT }

namespace movpkm
{
	public enum PROFILE { NONE, ANGRY, ARROGANT, CALM, HYSTERIC, MODEST, NERVOUS, NEUTRAL, PROUD, SHY }
}

namespace AgeApi { }
