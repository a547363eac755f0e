using UnityEngine;
using AgeApi;

public class Instruction
{
    public Script _53;
    public int _715;
    public int _716;
    public Instruction.COMMAND _717;
    public string _718;
    public string _719;
    public string[] _60;
    public int _720;

    /// <summary>
    /// When the first argument is absent or names no goal, the goal bound to the running script
    /// (_53._465) is used instead. A goal whose _360 is -1 is treated as not started and is
    /// rejected. A nonzero second argument is a delay in milliseconds: 1500 becomes a 1.5 s Delay
    /// that targets the last index, __51() - 1, instead of changing state now.
    /// </summary>
    public bool __553() { Scene scene = G.m_game.GetScene(); if (scene == null) { return false; } Goal goal = (this._720 == 0) ? null : scene.GetGoal(this.__489(0)); if (goal == null) { goal = this._53.m_goal; } if (goal == null || goal.m_selectedStateIndex == -1) { return false; } int num = (this._720 >= 2) ? G.ToInt(this.__489(1)) : 0; if (num == 0) { goal.ChangeState(goal.GetStateCount() - 1); } else { Delay item = new Delay(2, (float)num / 1000f, goal.m_name) { m_fromState = goal.m_selectedStateIndex, m_toState = goal.GetStateCount() - 1 }; scene.m_gotoGoals.Add(item); } return true; }

    /// <summary>
    /// Same goal lookup as the method above. When delayed, the target is the index after the
    /// current one, or -1 once _360 + 1 reaches __51(). With 4 states and _360 = 3 the queued
    /// target is -1, while the immediate path calls __280.
    /// </summary>
    public bool __554() { Scene scene = G.m_game.GetScene(); if (scene == null) { return false; } Goal goal = (this._720 == 0) ? null : scene.GetGoal(this.__489(0)); if (goal == null) { goal = this._53.m_goal; } if (goal == null || goal.m_selectedStateIndex == -1) { return false; } int num = (this._720 >= 2) ? G.ToInt(this.__489(1)) : 0; if (num == 0) { goal.NextState(); } else { Delay item = new Delay(2, (float)num / 1000f, goal.m_name) { m_fromState = goal.m_selectedStateIndex, m_toState = ((goal.m_selectedStateIndex + 1 < goal.GetStateCount()) ? (goal.m_selectedStateIndex + 1) : (-1)) }; scene.m_gotoGoals.Add(item); } return true; }

    /// <summary>
    /// Mirror of the method above. The delayed target is _360 - 1, or -1 when the current index is
    /// 0, so a queued step never goes below the first state.
    /// </summary>
    public bool __555() { Scene scene = G.m_game.GetScene(); if (scene == null) { return false; } Goal goal = (this._720 == 0) ? null : scene.GetGoal(this.__489(0)); if (goal == null) { goal = this._53.m_goal; } if (goal == null || goal.m_selectedStateIndex == -1) { return false; } int num = (this._720 >= 2) ? G.ToInt(this.__489(1)) : 0; if (num == 0) { goal.PrevState(); } else { Delay item = new Delay(2, (float)num / 1000f, goal.m_name) { m_fromState = goal.m_selectedStateIndex, m_toState = ((goal.m_selectedStateIndex - 1 >= 0) ? (goal.m_selectedStateIndex - 1) : (-1)) }; scene.m_gotoGoals.Add(item); } return true; }

    /// <summary>
    /// An empty first argument skips the scene lookup and falls back to the script's own goal.
    /// Every later argument is a state name: the result is true if any name resolves, through
    /// __276, to the goal's current index. With one argument there is nothing to match, so the
    /// result is false.
    /// </summary>
    public bool __556() { Scene scene = G.m_game.GetScene(); if (scene == null) { return false; } string text = this.__489(0); Goal goal = (text.Length == 0) ? null : scene.GetGoal(text); if (goal == null) { goal = this._53.m_goal; } if (goal == null) { return false; } for (int i = 1; i < this._720; i++) { int num = goal.GetStateIndex(this.__489(i)); if (goal.m_selectedStateIndex == num) { return true; } } return false; }

    /// <summary>
    /// _303 is an index into _269, with -1 meaning unset, which always yields false. The test is
    /// true if any argument equals that entry's name under G.Compare.
    /// </summary>
    public bool __557() { if (this._720 == 0 || G.m_game.m_sceneIndex == -1) { return false; } for (int i = 0; i < this._720; i++) { if (G.Compare(this.__489(i), G.m_game.m_scenes[G.m_game.m_sceneIndex].m_uid) == 0) { return true; } } return false; }

    /// <summary>
    /// Same test as the method above, but against the _304 index instead of _303.
    /// </summary>
    public bool __558() { if (this._720 == 0 || G.m_game.m_oldSceneIndex == -1) { return false; } for (int i = 0; i < this._720; i++) { if (G.Compare(this.__489(i), G.m_game.m_scenes[G.m_game.m_oldSceneIndex].m_uid) == 0) { return true; } } return false; }

    /// <summary>
    /// The jump fails when __235 finds no scene by that name. If __488 is false, the switch through
    /// __254 happens at once. Otherwise a two-phase fade is armed, with each half taking half the
    /// total. Example: an argument of 800 ms gives _317 = 0.8 and _319 = 0.4.
    /// </summary>
    public bool __559() { string text = this.__489(0); if (G.m_game.FindScene(text) == null) { return false; } if (!this._53.CanPlayEffects()) { G.m_game.ChangeScene(text, false, false); } else { G.m_game.m_fadeSwitchScene = true; G.m_game.m_fadeOut = true; G.m_game.m_fadeBlack = false; G.m_game.m_fadeIn = false; G.m_game.m_fadeScene = text; G.m_game.m_fadeDuration = (float)G.ToInt(this.__489(1)) / 1000f; G.m_game.m_fadeBlackDuration = 0f; G.m_game.m_fadeHalfDuration = G.m_game.m_fadeDuration / 2f; G.m_game.m_fadeTime = 0f; G.m_game.m_fade = 1; } return true; }

    /// <summary>
    /// Jumps to the scene stored at index _304 of _269 and fails while that index is -1. The fade
    /// duration comes from the first argument here, because there is no scene-name argument.
    /// </summary>
    public bool __560() { if (G.m_game.m_oldSceneIndex == -1) { return false; } string text = G.m_game.m_scenes[G.m_game.m_oldSceneIndex].m_uid; if (!this._53.CanPlayEffects()) { G.m_game.ChangeScene(text, false, false); } else { G.m_game.m_fadeSwitchScene = true; G.m_game.m_fadeOut = true; G.m_game.m_fadeBlack = false; G.m_game.m_fadeIn = false; G.m_game.m_fadeScene = text; G.m_game.m_fadeDuration = (float)G.ToInt(this.__489(0)) / 1000f; G.m_game.m_fadeBlackDuration = 0f; G.m_game.m_fadeHalfDuration = G.m_game.m_fadeDuration / 2f; G.m_game.m_fadeTime = 0f; G.m_game.m_fade = 1; } return true; }

    public bool __561() { Scene scene = this.__249(0); if (scene == null) { return false; } scene.m_layerBack.Show(value: true); return true; }

    public bool __562() { Scene scene = this.__249(0); if (scene == null) { return false; } scene.m_layerBack.Show(value: false); return true; }

    /// <summary>
    /// Mask letters "A" to "D" map to slots 0 to 3, and any other text fails the command. The fade
    /// only runs when a nonzero duration is given and the scene is the current one. Otherwise the
    /// mask appears at once and _587 is cleared. _587 = 1 marks a fade in progress, _588 is the
    /// elapsed time and _589 is the total in seconds.
    /// </summary>
    public bool __563() { Scene scene = this.__249(0); if (scene == null) { return false; } int sceneMask = -1; switch (this.__489(1)) { case "A": sceneMask = 0; break; case "B": sceneMask = 1; break; case "C": sceneMask = 2; break; case "D": sceneMask = 3; break; default: return false; } if (scene.m_masks[sceneMask] == null) { return false; } float num = (this._720 >= 3) ? ((float)G.ToInt(this.__489(2)) / 1000f) : 0f; if (num == 0f || scene != G.m_game.GetScene()) { scene.m_masks[sceneMask].Show(value: true); scene.m_gotoMaskOpacityCounters[sceneMask] = 0f; } else { scene.m_masks[sceneMask].Show(value: true); scene.m_gotoMaskOpacityCounters[sceneMask] = 1f; scene.m_gotoMaskOpacityCounterSpeeds[sceneMask] = 0f; scene.m_gotoMaskOpacityAdditions[sceneMask] = num; } return true; }

    /// <summary>
    /// Hiding with a fade leaves the mask enabled and sets _587 to -1, so the disabling happens
    /// through that fade state. Only the instant path calls Show(false) directly.
    /// </summary>
    public bool __564() { Scene scene = this.__249(0); if (scene == null) { return false; } int sceneMask = -1; switch (this.__489(1)) { case "A": sceneMask = 0; break; case "B": sceneMask = 1; break; case "C": sceneMask = 2; break; case "D": sceneMask = 3; break; default: return false; } if (scene.m_masks[sceneMask] == null) { return false; } float num = (this._720 >= 3) ? ((float)G.ToInt(this.__489(2)) / 1000f) : 0f; if (num == 0f || scene != G.m_game.GetScene()) { scene.m_masks[sceneMask].Show(value: false); scene.m_gotoMaskOpacityCounters[sceneMask] = 0f; } else { scene.m_gotoMaskOpacityCounters[sceneMask] = -1f; scene.m_gotoMaskOpacityCounterSpeeds[sceneMask] = 0f; scene.m_gotoMaskOpacityAdditions[sceneMask] = num; } return true; }

    /// <summary>
    /// Opacity is given as a percentage, and the result of G.Clamp on the value divided by 100 is
    /// stored. Example: 40 becomes 0.4. When the third argument is missing, the opacity is 1.
    /// </summary>
    public bool __565() { Scene scene = this.__249(0); if (scene == null) { return false; } int sceneMask = -1; switch (this.__489(1)) { case "A": sceneMask = 0; break; case "B": sceneMask = 1; break; case "C": sceneMask = 2; break; case "D": sceneMask = 3; break; default: return false; } if (scene.m_masks[sceneMask] == null) { return false; } float num = (this._720 >= 3) ? G.Clamp((float)G.ToInt(this.__489(2)) / 100f) : 1f; scene.m_gotoMaskOpacityToValues[sceneMask] = num; return true; }

    /// <summary>
    /// Argument 0 selects the scene, so shader names start at index 1. If nothing ends up in the
    /// list, it is refilled from the scene's _220, so the list is never left empty.
    /// </summary>
    public bool __566() { Scene scene = this.__249(0); if (scene == null) { return false; } scene.m_shaders.Clear(); for (int i = 1; i < this._720; i++) { scene.m_shaders.Add(G.m_game.GetShader(this.__489(i))); } if (scene.m_shaders.Count() == 0) { scene.m_shaders.Copy(scene.m_scriptShaders); } return true; }

    /// <summary>
    /// A missing third argument sets the door title index to 0.
    /// </summary>
    public bool __567() { Scene scene = this.__249(0); if (scene == null) { return false; } SceneDoor sceneDoor = scene.GetDoor(this.__489(1)); if (sceneDoor == null) { return false; } sceneDoor.m_title.m_sub = ((this._720 >= 3) ? G.ToInt(this.__489(2)) : 0); return true; }

    public bool __568() { Scene scene = this.__249(0); if (scene == null) { return false; } for (int i = 1; i < this._720; i++) { SceneLabel sceneLabel = scene.GetLabel(this.__489(i)); if (sceneLabel != null) { sceneLabel.m_visible = true; } } return true; }

    public bool __569() { Scene scene = this.__249(0); if (scene == null) { return false; } for (int i = 1; i < this._720; i++) { SceneLabel sceneLabel = scene.GetLabel(this.__489(i)); if (sceneLabel != null) { sceneLabel.m_visible = false; } } return true; }

    /// <summary>
    /// The title index is read from argument 2. A missing argument gives whatever __113 returns for
    /// "".
    /// </summary>
    public bool __570() { Scene scene = this.__249(0); if (scene == null) { return false; } SceneLabel sceneLabel = scene.GetLabel(this.__489(1)); if (sceneLabel == null) { return false; } sceneLabel.m_title.m_sub = G.ToInt(this.__489(2)); return true; }

    /// <summary>
    /// __451 is called after changing the text index, and again in the next method after replacing
    /// the text, so the label reflects its new content.
    /// </summary>
    public bool __571() { Scene scene = this.__249(0); if (scene == null) { return false; } SceneLabel sceneLabel = scene.GetLabel(this.__489(1)); if (sceneLabel == null) { return false; } sceneLabel.m_term.m_sub = G.ToInt(this.__489(2)); sceneLabel.BreakText(); return true; }

    public bool __572() { Scene scene = this.__249(0); if (scene == null) { return false; } SceneLabel sceneLabel = scene.GetLabel(this.__489(1)); if (sceneLabel == null) { return false; } sceneLabel.m_text = this.__489(2); sceneLabel.BreakText(); return true; }

    /// <summary>
    /// All global objects have their title index reset first. Then, in the current scene only,
    /// every scene object gets back its flag, sheet and path values, default STOP/TALK/WALK
    /// animations, direction 1 and a stopped state, and is made visible.
    /// </summary>
    public bool __573() { for (int i = 0; i < G.m_game.m_objs.Length; i++) { G.m_game.m_objs[i].m_title.m_sub = 0; } Scene scene = G.m_game.GetScene(); if (scene != null) { for (int j = 0; j < scene.m_objs.Length; j++) { SceneObj sceneObj = scene.m_objs[j]; sceneObj.m_flag = ""; sceneObj.m_sheetIndex = 0; sceneObj.m_pathIndex = 0; sceneObj.m_pathStarted = false; sceneObj.m_animStop = "STOP"; sceneObj.m_animTalk = "TALK"; sceneObj.m_animWalk = "WALK"; sceneObj.SetDir(1); sceneObj.ResetWalking(keepCurAnim: false); G.m_game.SetObjVisible(scene.m_uid, sceneObj.m_obj.m_uid, visible: true); } } return true; }

    /// <summary>
    /// Revival only clears _496. The next method does the same but also reloads the object's data
    /// from the asset, through __75.
    /// </summary>
    public bool __574() { for (int i = 0; i < this._720; i++) { string text = this.__489(i); Obj obj = G.m_game.GetObj(text); if (obj != null && obj.m_killed) { obj.m_killed = false; } } return true; }

    /// <summary>
    /// The asset is opened once for the whole list and closed after the loop. If it cannot be
    /// opened, no object is touched and the result is false.
    /// </summary>
    public bool __575() { Asset asset = G.GetAsset(G.m_graphicsFile, write: false); if (asset == null) { return false; } for (int i = 0; i < this._720; i++) { string text = this.__489(i); Obj obj = G.m_game.GetObj(text); if (obj != null && obj.m_killed) { obj.m_killed = false; obj.Init(asset, G.m_game.GetScene()); } } asset.Close(); return true; }

    public bool __576() { for (int i = 0; i < this._720; i++) { string text = this.__489(i); Obj obj = G.m_game.GetObj(text); if (obj != null && !obj.m_killed) { obj.m_killed = true; } } return true; }

    /// <summary>
    /// The object is hidden everywhere, through an empty scene name, before it is marked dead. __76
    /// then runs only when the object was alive.
    /// </summary>
    public bool __577() { for (int i = 0; i < this._720; i++) { string text = this.__489(i); G.m_game.SetObjVisible("", text, visible: false); Obj obj = G.m_game.GetObj(text); if (obj != null && !obj.m_killed) { obj.m_killed = true; obj.Deinit(null, null); } } return true; }

    /// <summary>
    /// Components missing from the color argument fall back to the current color _209, scaled from
    /// 0..1 to 0..255. The color text is upper-cased before parsing.
    /// </summary>
    public bool __578() { Obj obj = G.m_game.GetObj(this.__489(0)); if (obj == null) { return false; } UnityEngine.Color curColor = G.m_game.m_textColor; obj.m_textColor = G.ToColorWithDefaults(this.__489(1).ToUpper(), (int)(curColor.r * 255f), (int)(curColor.g * 255f), (int)(curColor.b * 255f)); return true; }

    public bool __579() { Obj obj = G.m_game.GetObj(this.__489(0)); if (obj == null) { return false; } obj.m_title.m_sub = G.ToInt(this.__489(1)); return true; }

    /// <summary>
    /// The icon index is clamped to 0..3. Requesting the current index returns false and reloads
    /// nothing. Otherwise the old icon's __76 runs before _489 changes, and the new icon, where the
    /// slot has one, is loaded from the asset.
    /// </summary>
    public bool __580() { Obj obj = G.m_game.GetObj(this.__489(0)); if (obj == null) { return false; } int b = G.Clamp(G.ToInt(this.__489(1)), 0, 3); if (b == obj.m_icon) { return false; } if (obj.GetIcon() != null) { obj.GetIcon().Deinit(); } obj.m_icon = b; Asset asset = G.GetAsset(G.m_graphicsFile, write: false); if (asset != null) { if (obj.GetIcon() != null) { obj.GetIcon().Init(asset); } asset.Close(); } return true; }

    /// <summary>
    /// Each argument may carry a scene and object pair split by __106. The two strings are reused
    /// across iterations and receive new values on each pass.
    /// </summary>
    public bool __581() { string text = ""; string text2 = ""; for (int i = 0; i < this._720; i++) { G.SplitSceneAndObj(this.__489(i), ref text, ref text2); G.m_game.SetObjVisible(text, text2, visible: true); } return true; }

    public bool __582() { string text = ""; string text2 = ""; for (int i = 0; i < this._720; i++) { G.SplitSceneAndObj(this.__489(i), ref text, ref text2); G.m_game.SetObjVisible(text, text2, visible: false); } return true; }

    /// <summary>
    /// True as soon as any listed scene object exists with _643 equal to 1.
    /// </summary>
    public bool __583() { string empty = string.Empty; string empty2 = string.Empty; for (int i = 0; i < this._720; i++) { G.SplitSceneAndObj(this.__489(i), ref empty, ref empty2); SceneObj sceneObj = G.m_game.FindObj(empty, empty2); if (sceneObj != null && sceneObj.m_visible == 1) { return true; } } return false; }

    /// <summary>
    /// An empty argument restores the default STOP, TALK or WALK animation. If the object has no
    /// pending message (_690) and is playing the old default for a role that changed, it is
    /// switched to the new default at once. This way an idle or walking character does not keep
    /// playing a stale animation.
    /// </summary>
    public bool __584() { string str = this.__489(1); string str2 = this.__489(2); string str3 = this.__489(3); string text = (str.Length == 0) ? "STOP" : str; string text2 = (str2.Length == 0) ? "TALK" : str2; string text3 = (str3.Length == 0) ? "WALK" : str3; Scene scene = null; SceneObj sceneObj = null; if (!this.__491(this.__489(0), ref scene, ref sceneObj)) { return false; } string text4 = sceneObj.m_animStop; string text5 = sceneObj.m_animTalk; string text6 = sceneObj.m_animWalk; sceneObj.m_animStop = text; sceneObj.m_animTalk = text2; sceneObj.m_animWalk = text3; if (sceneObj.m_message == null && sceneObj.m_anim != null) { if (sceneObj.m_anim.m_name == text4 && sceneObj.m_animStop != text4) { sceneObj.UseAnim(sceneObj.m_animStop); } if (sceneObj.m_anim.m_name == text5 && sceneObj.m_animTalk != text5) { sceneObj.UseAnim(sceneObj.m_animTalk); } if (sceneObj.m_anim.m_name == text6 && sceneObj.m_animWalk != text6) { sceneObj.UseAnim(sceneObj.m_animWalk); } } return true; }

    /// <summary>
    /// Same rule as the method above, limited to the stop animation.
    /// </summary>
    public bool __585() { string text = this.__489(1); string text2 = (text.Length == 0) ? "STOP" : text; Scene scene = null; SceneObj sceneObj = null; if (!this.__491(this.__489(0), ref scene, ref sceneObj)) { return false; } string text3 = sceneObj.m_animStop; sceneObj.m_animStop = text2; if (sceneObj.m_message == null && sceneObj.m_anim != null && sceneObj.m_anim.m_name == text3 && sceneObj.m_animStop != text3) { sceneObj.UseAnim(sceneObj.m_animStop); } return true; }

    public bool __586() { string text = this.__489(1); string text2 = (text.Length == 0) ? "WALK" : text; Scene scene = null; SceneObj sceneObj = null; if (!this.__491(this.__489(0), ref scene, ref sceneObj)) { return false; } string text3 = sceneObj.m_animWalk; sceneObj.m_animWalk = text2; if (sceneObj.m_message == null && sceneObj.m_anim != null && sceneObj.m_anim.m_name == text3 && sceneObj.m_animWalk != text3) { sceneObj.UseAnim(sceneObj.m_animWalk); } return true; }

    public bool __587() { string text = this.__489(1); string text2 = (text.Length == 0) ? "TALK" : text; Scene scene = null; SceneObj sceneObj = null; if (!this.__491(this.__489(0), ref scene, ref sceneObj)) { return false; } string text3 = sceneObj.m_animTalk; sceneObj.m_animTalk = text2; if (sceneObj.m_message == null && sceneObj.m_anim != null && sceneObj.m_anim.m_name == text3 && sceneObj.m_animTalk != text3) { sceneObj.UseAnim(sceneObj.m_animTalk); } return true; }

    public bool __588() { Scene scene = null; SceneObj sceneObj = null; if (!this.__491(this.__489(0), ref scene, ref sceneObj)) { return false; } sceneObj.m_flag = this.__489(1); return true; }

    /// <summary>
    /// True when the object's flag equals any later argument. An object whose flag is "" matches an
    /// empty argument.
    /// </summary>
    public bool __589() { Scene scene = null; SceneObj sceneObj = null; if (!this.__491(this.__489(0), ref scene, ref sceneObj)) { return false; } for (int i = 1; i < this._720; i++) { if (sceneObj.m_flag == this.__489(i)) { return true; } } return false; }

    /// <summary>
    /// Negative heights are ignored, yet the command still reports success.
    /// </summary>
    public bool __590() { SceneObj sceneObj = this.__490(0); if (sceneObj == null) { return false; } int num = G.ToInt(this.__489(1)); if (num >= 0) { sceneObj.m_zOffset = num; } return true; }

    /// <summary>
    /// The sheet index must be in 0..7. Values outside that range fail without changing _663.
    /// </summary>
    public bool __591() { SceneObj sceneObj = this.__490(0); if (sceneObj == null) { return false; } int num = G.ToInt(this.__489(1)); if (num < 0 || num >= 8) { return false; } sceneObj.m_sheetIndex = num; return true; }

    /// <summary>
    /// The path index defaults to 0 and must be in 0..7 with a non-null slot in _56. Selecting a
    /// path also marks it as not running (_662 = false), so startPath is still needed.
    /// </summary>
    public bool __592() { SceneObj sceneObj = this.__490(0); if (sceneObj == null || sceneObj.m_spotPaths == null) { return false; } int num = (this._720 >= 2) ? G.ToInt(this.__489(1)) : 0; if (num < 0 || num >= 8 || sceneObj.m_spotPaths[num] == null) { return false; } sceneObj.m_pathIndex = num; sceneObj.m_pathStarted = false; return true; }

    public bool __593() { Dialog dialog = G.m_game.GetDialog(this.__489(0)); if (dialog == null) { return false; } Sentence sentence = dialog.m_root.FindSentence(G.ToInt(this.__489(1))); if (sentence == null) { return false; } return sentence.m_visited; }

    /// <summary>
    /// A sentence that is not active (_38 false) always reports false, whatever _54 holds.
    /// </summary>
    public bool __594() { Dialog dialog = G.m_game.GetDialog(this.__489(0)); if (dialog == null) { return false; } Sentence sentence = dialog.m_root.FindSentence(G.ToInt(this.__489(1))); if (sentence == null || !sentence.m_isChoice) { return false; } return sentence.m_visible; }

    /// <summary>
    /// Showing a choice whose m_onShow links to a PUZZLE box also resolves that box through __42.
    /// This only happens when the box is started (_361). If it is not started, the choice stays
    /// shown, the unfinished prerequisite ids are logged, and the result is false. Missing dialogs
    /// or sentences still return true.
    /// </summary>
    public bool __595() { Dialog dialog = G.m_game.GetDialog(this.__489(0)); if (dialog != null) { Sentence sentence = dialog.m_root.FindSentence(G.ToInt(this.__489(1))); if (sentence != null && sentence.m_isChoice) { sentence.m_visible = true; Box box = G.m_game.m_scenario.GetBox(sentence.m_onShow); if (box != null && box.m_type == Box.TYPE.PUZZLE) { if (box.m_entered) { box.Succeed(); G.m_game.Trace("success ok from ShowChoice #" + box.m_id); } else { string text = ""; for (int i = 0; i < box.m_parents.Length; i++) { if (!box.m_parents[i].m_success) { text = text + box.m_parents[i].m_id + ","; } } G.Alert("success failed from ShowChoice (box not started) #" + box.m_id + "/" + text); return false; } } } } return true; }

    public bool __596() { Dialog dialog = G.m_game.GetDialog(this.__489(0)); if (dialog != null) { Sentence sentence = dialog.m_root.FindSentence(G.ToInt(this.__489(1))); if (sentence != null && sentence.m_isChoice) { sentence.m_visible = false; } } return true; }

    public bool __597() { G.m_game.StartDialog(this.__489(0), G.ToInt(this.__489(1))); return true; }

    public bool __598() { G.m_game.StopDialog(); return true; }

    /// <summary>
    /// The dialog sub-choice number _445 is compared as text, so the arguments must match its
    /// ToString form exactly.
    /// </summary>
    public bool __599() { string text = G.m_game.m_menuDialog.m_choiceDepth.ToString(); for (int i = 0; i < this._720; i++) { if (this.__489(i) == text) { return true; } } return false; }

    public bool __600() => G.m_game.m_menuDialog.IsActive();

    /// <summary>
    /// The new controlled object is always stored, but the scene link _523 is rebuilt only when
    /// this player is the active one (__250) and the scene is loaded. __427 then runs again for
    /// that scene.
    /// </summary>
    public bool __601() { Player player = G.m_game.FindPlayer(this.__489(0)); if (player == null) { return false; } player.m_obj = G.m_game.GetObj(this.__489(1)); player.m_sceneObj = null; Scene scene = G.m_game.GetScene(); if (scene != null && player == G.m_game.GetPlayer() && player.m_obj != null) { player.m_sceneObj = scene.GetSceneObj(player.m_obj); scene.UpdateGotoPlayer(); } return true; }

    public bool __602() => G.m_game.SwitchPlayer(this.__489(0));

    public bool __603() { if (this._720 == 0) { G.m_game.SetPlayerList(new string[0]); } else { string[] array = new string[this._720]; for (int i = 0; i < this._720; i++) { array[i] = this.__489(i); } G.m_game.SetPlayerList(array); } return true; }

    public bool __604() { if (G.m_game.m_playerIndex == -1) { return false; } for (int i = 0; i < this._720; i++) { if (G.Compare(this.__489(i), G.m_game.m_players[G.m_game.m_playerIndex].m_uid) == 0) { return true; } } return false; }

    /// <summary>
    /// The position is reset to -1/-1, which is left for the scene entry code to interpret.
    /// </summary>
    public bool __605() { Player player = G.m_game.FindPlayer(this.__489(0)); if (player == null) { return false; } player.m_lastScene = G.m_game.FindScene(this.__489(1)); player.m_lastX1K = -1; player.m_lastY1K = -1; return true; }

    /// <summary>
    /// Each item held is moved in turn, so a player named twice keeps its items. Items are appended
    /// to the target with index -1.
    /// </summary>
    public bool __606() { Player player = G.m_game.FindPlayer(this.__489(0)); Player player2 = G.m_game.FindPlayer(this.__489(1)); if (player != null && player2 != null) { foreach (Obj obj in player.m_items.ToArray()) { player.RemoveItem(obj); player2.AddItem(obj, -1); } return true; } return false; }

    /// <summary>
    /// Effects are only allowed when __488 holds. Each item is hidden in every scene named by its
    /// argument, removed from its current owner, and appended to the player. The effect __263 needs
    /// the object to have an icon (__373).
    /// </summary>
    public bool __607(bool withFx) { Player player = G.m_game.FindPlayer(this.__489(0)); if (player == null) { return false; } if (!this._53.CanPlayEffects()) { withFx = false; } string str = ""; string str2 = ""; for (int i = 1; i < this._720; i++) { G.SplitSceneAndObj(this.__489(i), ref str, ref str2); G.m_game.SetObjVisible(str, str2, visible: false); Obj obj = G.m_game.GetObj(str2); if (obj == null) { continue; } Player player2 = obj.GetPlayer(); if (player2 != null) { player2.RemoveItem(obj); } player.AddItem(obj, -1); if (withFx && obj.GetIcon() != null) { G.m_game.StartTakeEffect(obj); } } return true; }

    /// <summary>
    /// The replaced item (argument 1) must belong to this player and the new item (argument 2) must
    /// exist. The new item is first taken from its owner, and then the old item's slot is looked up
    /// again. This second lookup is needed because removing from the same player can shift the
    /// index. The old item goes to the player from __248, and the new item is placed into that
    /// slot.
    /// </summary>
    public bool __608(bool withFx) { Player player = G.m_game.FindPlayer(this.__489(0)); if (player == null) { return false; } if (!this._53.CanPlayEffects()) { withFx = false; } string[] array = new string[2]; string[] array2 = new string[2]; Obj[] array3 = new Obj[2]; Player[] array4 = new Player[2]; for (int i = 0; i < 2; i++) { array[i] = ""; array2[i] = ""; G.SplitSceneAndObj(this.__489(i + 1), ref array[i], ref array2[i]); G.m_game.SetObjVisible(array[i], array2[i], visible: false); array3[i] = G.m_game.GetObj(array2[i]); array4[i] = (array3[i] != null) ? array3[i].GetPlayer() : null; } if (array4[0] == null || player != array4[0] || array3[1] == null) { return false; } if (player.GetItemIndex(array3[0]) == -1) { return false; } if (array4[1] != null) { array4[1].RemoveItem(array3[1]); } int num = player.GetItemIndex(array3[0]); if (num == -1) { return false; } array4[0].RemoveItem(array3[0]); G.m_game.GetDumpPlayer().AddItem(array3[0], -1); player.AddItem(array3[1], num); if (withFx && array3[1].GetIcon() != null) { G.m_game.StartTakeEffect(array3[1]); } return true; }

    /// <summary>
    /// The items go to the player returned by __248 after leaving their current owner.
    /// </summary>
    public bool __609() { string item = ""; string item2 = ""; for (int i = 0; i < this._720; i++) { G.SplitSceneAndObj(this.__489(i), ref item, ref item2); G.m_game.SetObjVisible(item, item2, visible: false); Obj obj = G.m_game.GetObj(item2); if (obj == null) { continue; } Player player = obj.GetPlayer(); if (player != null) { player.RemoveItem(obj); } G.m_game.GetDumpPlayer().AddItem(obj, -1); } return true; }

    public bool __610() { Player player = G.m_game.FindPlayer(this.__489(0)); if (player == null) { return false; } for (int i = 1; i < this._720; i++) { if (player.HasItem(G.m_game.GetObj(this.__489(i)))) { return true; } } return false; }

    /// <summary>
    /// After enabling scrolling, __427 is re-run on the current scene so the change takes effect.
    /// </summary>
    public bool __611() { Player player = G.m_game.FindPlayer(this.__489(0)); if (player == null) { return false; } player.m_scrolling = true; Scene scene = G.m_game.GetScene(); if (scene != null) { scene.UpdateGotoPlayer(); } return true; }

    public bool __612() { Player player = G.m_game.FindPlayer(this.__489(0)); if (player == null) { return false; } player.m_scrolling = false; return true; }

    /// <summary>
    /// Sound commands do nothing and fail when __488 is false. The volume is a percentage, 1 when
    /// omitted. A nonzero third argument makes the sound loop.
    /// </summary>
    public bool __613() { if (!this._53.CanPlayEffects()) { return false; } string text = this.__489(1); float volume = (text == "") ? 1f : G.Clamp((float)G.ToInt(text) / 100f); bool infinite = G.ToInt(this.__489(2)) != 0; Sound sound = G.m_game.GetSound(this.__489(0)); if (sound != null) { sound.m_loop = infinite; sound.Play(volume); } return true; }

    /// <summary>
    /// An empty argument stops every sound through __229 and ends the loop. Named sounds listed
    /// after it are not processed.
    /// </summary>
    public bool __614() { if (!this._53.CanPlayEffects()) { return false; } for (int i = 0; i < this._720; i++) { if (this.__489(i) == "") { G.m_game.StopAllSounds(); break; } Sound sound = G.m_game.GetSound(this.__489(i)); if (sound != null) { sound.Stop(); } } return true; }

    public bool __615() { if (!this._53.CanPlayEffects()) { return false; } for (int i = 0; i < this._720; i++) { Sound sound = G.m_game.GetSound(this.__489(i)); if (sound != null && sound.IsPlaying()) { return true; } } return false; }

    /// <summary>
    /// The volume defaults to 1 and is otherwise a clamped percentage.
    /// </summary>
    public bool __616() { float num = (this._720 >= 2) ? G.Clamp((float)G.ToInt(this.__489(1)) / 100f) : 1f; return G.m_game.PlayMusic(this.__489(0), num); }

    /// <summary>
    /// Crossfading to the song already playing (_345) fails without restarting it. The duration is
    /// in milliseconds, clamped to 0..10 s, and defaults to 2 s. The volume is a percentage that
    /// defaults to 1.
    /// </summary>
    public bool __617() { if (G.m_game.m_currentSong != null && G.Compare(this.__489(0), G.m_game.m_currentSong.m_name) == 0) { return false; } float num = (this._720 >= 2) ? G.Clamp((float)G.ToInt(this.__489(1)) / 1000f, 0f, 10f) : 2f; float num2 = (this._720 >= 3) ? G.Clamp((float)G.ToInt(this.__489(2)) / 100f) : 1f; return G.m_game.CrossfadeSong(this.__489(0), num, num2, false); }

    /// <summary>
    /// Returns to the song stored in _347 at its saved volume _348. The duration follows the same
    /// 0..10 s clamp with a 2 s default.
    /// </summary>
    public bool __618() { float num = (this._720 >= 1) ? G.Clamp((float)G.ToInt(this.__489(0)) / 1000f, 0f, 10f) : 2f; return G.m_game.CrossfadeSong(G.m_game.m_lastSong, num, G.m_game.m_lastSongVolume, false); }

    /// <summary>
    /// With no argument the song stops instantly, because the fade-out is 0.
    /// </summary>
    public bool __619() { float fadeOutDuration = (this._720 == 0) ? 0f : G.Clamp((float)G.ToInt(this.__489(0)) / 1000f, 0f, 10f); G.m_game.StopSong(fadeOutDuration); return true; }

    /// <summary>
    /// Exactly one argument means an instant volume change. Otherwise the second argument is the
    /// ramp time in milliseconds.
    /// </summary>
    public bool __620() { float volume = G.Clamp((float)G.ToInt(this.__489(0)) / 100f); float duration = (this._720 == 1) ? 0f : ((float)G.ToInt(this.__489(1)) / 1000f); G.m_game.SetSongVolume(volume, duration); return true; }

    /// <summary>
    /// Locking also clears _349 and _306, as the inventory lock below does.
    /// </summary>
    public bool __621() { G.m_game.m_locked = true; G.m_game.m_inventoryOpen = false; G.m_game.m_heldObj = null; return true; }

    public bool __622() { G.m_game.m_locked = false; G.m_game.m_inventoryOpen = false; return true; }

    public bool __623() => G.m_game.IsLocked();

    public bool __624() { G.m_game.m_showCursor = true; return true; }

    public bool __625() { G.m_game.m_showCursor = false; return true; }

    /// <summary>
    /// Always false when __86 holds. Otherwise each argument is passed to Unity's Input.GetKey as a
    /// key name.
    /// </summary>
    public bool __626() { if (G.IsMobile()) { return false; } for (int i = 0; i < this._720; i++) { if (Input.GetKey(this.__489(i))) { return true; } } return false; }

    /// <summary>
    /// The menu opens in mode 3 when _255 is set and in mode 2 otherwise.
    /// </summary>
    public bool __627() { G.m_game.m_heldObj = null; G.m_game.m_inventoryOpen = false; G.m_game.m_menu.Open(G.m_game.m_inGameMenu ? 3 : 2, hideAnimation: false, G.m_game.m_saveMenuLocked, dialogPause: false); return true; }

    /// <summary>
    /// True if at least one listed button changed.
    /// </summary>
    public bool __628() { bool result = false; for (int i = 0; i < this._720; i++) { if (G.SetUserButtonVisible(G.ToInt(this.__489(i)), show: true)) { result = true; } } return result; }

    public bool __629() { bool result = false; for (int i = 0; i < this._720; i++) { if (G.SetUserButtonVisible(G.ToInt(this.__489(i)), show: false)) { result = true; } } return result; }

    public bool __630() { G.m_game.m_saveMenuLocked = true; return true; }

    public bool __631() { G.m_game.m_saveMenuLocked = false; return true; }

    public bool __632() { G.m_game.m_inventoryLocked = true; G.m_game.m_inventoryOpen = false; G.m_game.m_heldObj = null; return true; }

    public bool __633() { G.m_game.m_inventoryLocked = false; G.m_game.m_inventoryOpen = false; return true; }

    public bool __634() { G.m_game.m_showInventoryIcon = true; return true; }

    public bool __635() { G.m_game.m_showInventoryIcon = false; return true; }

    public bool __636() { G.m_game.m_showInventory = true; return true; }

    public bool __637() { G.m_game.m_showInventory = false; return true; }

    /// <summary>
    /// The language comparison ignores case.
    /// </summary>
    public bool __638() { for (int i = 0; i < this._720; i++) { if (this.__489(i).ToUpper() == G.m_game.GetAudioLanguage().ToUpper()) { return true; } } return false; }

    public bool __639() { for (int i = 0; i < this._720; i++) { if (this.__489(i).ToUpper() == G.m_game.GetTextLanguage().ToUpper()) { return true; } } return false; }

    public bool __640() => G.m_game.m_earlyAccess;

    public bool __641() { for (int i = 0; i < this._720; i++) { if (G.m_game.HasSymbol(this.__489(i))) { return true; } } return false; }

    public bool __642() => G.m_game.IsAllowedDomain;

    /// <summary>
    /// Global counterpart of the scene shader command: all arguments are names, and an empty result
    /// copies _220.
    /// </summary>
    public bool __643() { G.m_game.m_shaders.Clear(); for (int i = 0; i < this._720; i++) { G.m_game.m_shaders.Add(G.m_game.GetShader(this.__489(i))); } if (G.m_game.m_shaders.Count() == 0) { G.m_game.m_shaders.Copy(G.m_game.m_scriptShaders); } return true; }

    public bool __644() { G.m_game.ClearGameValues(); return true; }

    public bool __645() => G.m_game.WriteGameValue(this.__489(0), this.__489(1));

    /// <summary>
    /// Stores the game value read by __209 under argument 1 into the variable named by argument 0.
    /// A new variable is created only when __110 accepts the name. Unlike set, a rejected name
    /// still returns true.
    /// </summary>
    public bool __646() { string text = G.m_game.ReadGameValue(this.__489(1)); string text2 = this.__489(0); Variable variable = G.m_game.GetVariable(text2); if (variable == null) { if (G.IsValidVariableName(ref text2)) { Variable variable2 = new Variable(); variable2.m_name = text2; variable2.m_value = text; G.m_game.m_variables.Add(text2, variable2); } } else { variable.m_value = text; } return true; }

    /// <summary>
    /// Loading only proceeds when __155(0) passes.
    /// </summary>
    public bool __647() { if (!G.HasSave(0)) { return false; } return G.m_game.RequestLoad(0, false); }

    public bool __648() { G.m_game.m_saveRequested = true; return true; }

    public bool __649() => G.m_game.RequestLoad(G.ToInt(this.__489(0)), restart: true);

    public bool __650() { AgePlugin.Application_OpenExternalUrl(); return true; }

    public bool __651() { G.OpenUrl(this.__489(0)); return true; }

    /// <summary>
    /// Any fourth argument other than "question" gives a default popup.
    /// </summary>
    public bool __652() { POPUP pOPUP = POPUP.DEFAULT; if (G.Compare(this.__489(3), "question") == 0) { pOPUP = POPUP.QUESTION; } G.ShowPopup(this.__489(0), this.__489(1), this.__489(2), null, pOPUP, false, false, true); return true; }

    public bool __653() => true;

    public bool __654() => false;

    public bool __655() => false;

    public bool __656() => false;

    public bool __657() => false;

    public bool __658() => false;

    public bool __659() => false;

    public bool __660() => G.IsMobile();

    /// <summary>
    /// Joins all arguments with newline characters before showing them.
    /// </summary>
    public bool __661() { string text = this.__489(0); for (int i = 1; i < this._720; i++) { text += "\n"; text += this.__489(i); } G.Alert(text); return true; }

    public bool __662() { G.m_game.Log(this.__489(0)); return true; }

    public bool __663() => G.m_game.m_debug;

    public bool __664() => AgePlugin.Callback(this.__489(0), this.__489(1));

    /// <summary>
    /// Needs _262. Arguments after the event name are read as name and value pairs, so with n
    /// arguments (n - 1) / 2 pairs are sent and an unpaired last argument is dropped. Example: 6
    /// arguments give 2 pairs, from indices 1 to 4. The mode chooses the enter, exit or custom
    /// call.
    /// </summary>
    public bool __665(int mode) { if (!G.m_game.m_analyticsEnabled) { return false; } int num = (this._720 - 1) / 2; string[] array = new string[num]; float[] array2 = new float[num]; int i = 0; for (int num2 = 1; i < num; i++) { array[i] = this.__489(num2); array2[i] = G.ToFloat(this.__489(num2 + 1)); num2 += 2; } switch (mode) { case 0: G.TrackEnterEvent(this.__489(0), array, array2); break; case 1: G.TrackExitEvent(this.__489(0), array, array2); break; case 2: G.TrackCustomEvent(this.__489(0), array, array2); break; } return true; }

    public bool __666() { if (!G.m_game.m_steamEnabled) { return false; } SteamworksBehavior.Instance.ResetAchievements(); return true; }

    /// <summary>
    /// With _263 set, the result is true if any listed achievement was locked.
    /// </summary>
    public bool __667() { if (!G.m_game.m_steamEnabled) { return false; } bool result = false; for (int i = 0; i < this._720; i++) { if (SteamworksBehavior.Instance.LockAchievement(this.__489(i))) { result = true; } } return result; }

    public bool __668() { if (!G.m_game.m_steamEnabled) { return false; } bool result = false; for (int i = 0; i < this._720; i++) { if (SteamworksBehavior.Instance.UnlockAchievement(this.__489(i))) { result = true; } } return result; }

    public bool __669() { if (!G.m_game.m_steamEnabled) { return false; } for (int i = 0; i < this._720; i++) { if (SteamworksBehavior.Instance.HasAchievement(this.__489(i))) { return true; } } return false; }

    public bool __670() => false;

    public bool __671() { G.ShowAds(); return true; }
    /// <summary>
    /// Maps each command name to its handler. An unknown name returns true, so an unrecognized
    /// condition counts as satisfied.
    /// </summary>
    public bool __487() { switch (this._719) { case "set": return this.__492(); case "var": return this.__493(); case "add": return this.__494(); case "sub": return this.__495(); case "mul": return this.__496(); case "div": return this.__497(); case "mod": return this.__498(); case "cat": return this.__499(); case "random": return this.__500(); case "equal": return this.__501(); case "less": return this.__502(); case "lessEqual": return this.__503(); case "greater": return this.__504(); case "greaterEqual": return this.__505(); case "success": return this.__506(); case "destiny": return this.__507(); case "isResolved": return this.__508(); case "isResolving": return this.__509(); case "isStep": return this.__510(); case "delay": return this.__511(); case "selectEx": return this.__512(); case "task": return this.__513(); case "fade": return this.__514(); case "shake": return this.__515(); case "setActiveField": return this.__516(); case "trackingShot": return this.__517(); case "post": return this.__518(); case "isSubObj": return this.__519(); case "hover": return this.__520(); case "stop": return this.__521(); case "walk": return this.__522(); case "chase": return this.__523(); case "push": return this.__524(); case "move": return this.__525(); case "moveInCells": return this.__526(); case "moveInPixels": return this.__527(); case "positionInCells": return this.__528(); case "positionInPixels": return this.__529(); case "isCell": return this.__530(); case "isCurCellFlag": return this.__531(); case "isSameCell": return this.__532(); case "anim": return this.__533(withLock: false); case "animWithLock": return this.__533(withLock: true); case "isAnim": return this.__534(); case "isFrame": return this.__535(); case "lookAt": return this.__536(); case "left": return this.__537(); case "right": return this.__538(); case "front": return this.__539(); case "back": return this.__540(); case "isLookingAt": return this.__541(); case "isDir": return this.__542(); case "startPath": return this.__543(); case "stopPath": return this.__544(); case "pausePath": return this.__545(); case "resumePath": return this.__546(); case "continuePath": return this.__547(); case "startGoal": return this.__548(); case "stopGoal": return this.__549(); case "isGoal": return this.__550(); case "toState": return this.__551(); case "firstState": return this.__552(); case "lastState": return this.__553(); case "nextState": return this.__554(); case "prevState": return this.__555(); case "isState": return this.__556(); case "isScene": return this.__557(); case "isOldScene": return this.__558(); case "jump": return this.__559(); case "jumpBack": return this.__560(); case "showBackground": return this.__561(); case "hideBackground": return this.__562(); case "showSceneMask": return this.__563(); case "hideSceneMask": return this.__564(); case "setSceneMaskOpacity": return this.__565(); case "setSceneShaders": return this.__566(); case "setDoorTitle": return this.__567(); case "showLabel": return this.__568(); case "hideLabel": return this.__569(); case "setLabelTitle": return this.__570(); case "setLabelText": return this.__571(); case "replaceLabelText": return this.__572(); case "resetObjects": return this.__573(); case "revive": return this.__574(); case "reviveNow": return this.__575(); case "kill": return this.__576(); case "killNow": return this.__577(); case "setColor": return this.__578(); case "setTitle": return this.__579(); case "setIcon": return this.__580(); case "show": return this.__581(); case "hide": return this.__582(); case "isVisible": return this.__583(); case "setDefaultAnims": return this.__584(); case "setDefaultStop": return this.__585(); case "setDefaultWalk": return this.__586(); case "setDefaultTalk": return this.__587(); case "setFlag": return this.__588(); case "hasFlag": return this.__589(); case "setHeight": return this.__590(); case "setSheet": return this.__591(); case "setPath": return this.__592(); case "said": return this.__593(); case "hasChoice": return this.__594(); case "showChoice": return this.__595(); case "hideChoice": return this.__596(); case "talk": return this.__597(); case "shutup": return this.__598(); case "isSubChoice": return this.__599(); case "isTalking": return this.__600(); case "control": return this.__601(); case "switch": return this.__602(); case "setPlayerList": return this.__603(); case "isPlayer": return this.__604(); case "setPlayerScene": return this.__605(); case "transfer": return this.__606(); case "take": return this.__607(true); case "silentTake": return this.__607(false); case "replace": return this.__608(true); case "silentReplace": return this.__608(false); case "dump": return this.__609(); case "has": return this.__610(); case "enableScrolling": return this.__611(); case "disableScrolling": return this.__612(); case "playSound": return this.__613(); case "stopSound": return this.__614(); case "hasSound": return this.__615(); case "playSong": return this.__616(); case "crossfadeSong": return this.__617(); case "crossfadeLastSong": return this.__618(); case "stopSong": return this.__619(); case "setSongVolume": return this.__620(); case "lock": return this.__621(); case "unlock": return this.__622(); case "isLocked": return this.__623(); case "showCursor": return this.__624(); case "hideCursor": return this.__625(); case "isKey": return this.__626(); case "showMenu": return this.__627(); case "showUserButton": return this.__628(); case "hideUserButton": return this.__629(); case "lockSaveMenu": return this.__630(); case "unlockSaveMenu": return this.__631(); case "lockInventory": return this.__632(); case "unlockInventory": return this.__633(); case "showInventoryIcon": return this.__634(); case "hideInventoryIcon": return this.__635(); case "showInventory": return this.__636(); case "hideInventory": return this.__637(); case "audioLanguage": return this.__638(); case "textLanguage": return this.__639(); case "isEarlyAccess": return this.__640(); case "hasSymbol": return this.__641(); case "isAllowedDomain": return this.__642(); case "setShaders": return this.__643(); case "clearGameValues": return this.__644(); case "writeGameValue": return this.__645(); case "readGameValue": return this.__646(); case "load": return this.__647(); case "save": return this.__648(); case "loadChapter": return this.__649(); case "quit": return this.__650(); case "openUrl": return this.__651(); case "popup": return this.__652(); case "isWindows": return this.__653(); case "isMac": return this.__654(); case "isLinux": return this.__655(); case "isIOS": return this.__656(); case "isAndroid": return this.__657(); case "isUWP": return this.__658(); case "isWeb": return this.__659(); case "isMobile": return this.__660(); case "alert": return this.__661(); case "log": return this.__662(); case "isDebug": return this.__663(); case "callback": return this.__664(); case "analyticsEnter": return this.__665(0); case "analyticsExit": return this.__665(1); case "analyticsCustom": return this.__665(2); case "steamworksResetAchievements": return this.__666(); case "steamworksLockAchievement": return this.__667(); case "steamworksUnlockAchievement": return this.__668(); case "steamworksHasAchievement": return this.__669(); case "kongregateScore": return this.__670(); case "showAds": return this.__671(); default: return true; } }

    public string __489(int index)
    {
        // Out-of-range indexes yield "" instead of throwing. Handlers rely on this to treat
        // missing arguments as empty.
        if (index < 0 || index >= this._720)
        {
            return "";
        }
        string arg = this._60[index];
        // Every argument passes through __246 before use. The stored _60 entry is copied into a
        // local so the array itself is not rewritten.
        return G.m_game.ReplaceVariables(ref arg);
    }

    public Scene __249(int index)
    {
        string text = this.__489(index);
        // An empty argument means the current scene.
        return (text.Length != 0) ? G.m_game.FindScene(text) : G.m_game.GetScene();
    }

    public SceneObj __490(int index)
    {
        Scene scene = null;
        SceneObj result = null;
        return this.__491(this.__489(index), ref scene, ref result) ? result : null;
    }

    public bool __491(string uid, ref Scene scene, ref SceneObj sceneObj)
    {
        string scnNam = "";
        string objName = "";
        // The id is split into a scene name and an object name, and an empty scene name falls back
        // to the current scene. The result is true only when both the scene and the object are
        // found.
        G.SplitSceneAndObj(uid, ref scnNam, ref objName);
        scene = ((scnNam.Length != 0) ? G.m_game.FindScene(scnNam) : G.m_game.GetScene());
        if (scene == null)
        {
            return false;
        }
        sceneObj = scene.GetSceneObj(objName);
        return sceneObj != null;
    }

    public bool __492()
    {
        // All arguments from index 1 onward are concatenated without separators. Example: "a",
        // "b", "c" give "abc".
        string text = this.__489(1);
        for (int i = 2; i < this._720; i++)
        {
            text += this.__489(i);
        }

        string cVarName = this.__489(0);
        Variable variable = G.m_game.GetVariable(cVarName);
        if (variable == null)
        {
            // A new variable is created only when __110 accepts the name. __110 may also rewrite
            // the name, and the stored key uses the rewritten form.
            if (G.IsValidVariableName(ref cVarName))
            {
                variable = new Variable();
                variable.m_name = cVarName;
                variable.m_value = text;
                G.m_game.m_variables.Add(cVarName, variable);
            }
            else
            {
                return false;
            }
        }
        else
        {
            variable.m_value = text;
        }

        return true;
    }

    public bool __493()
    {
        string cVarName = this.__489(0);
        Variable variable = G.m_game.GetVariable(cVarName);
        if (variable == null)
        {
            // A variable that does not exist matches only an empty candidate value.
            for (int i = 1; i < this._720; i++)
            {
                if (this.__489(i).Length == 0)
                {
                    return true;
                }
            }

            return false;
        }

        for (int i = 1; i < this._720; i++)
        {
            if (this.__489(i) == variable.m_value)
            {
                return true;
            }
        }

        return false;
    }

    public bool __494()
    {
        string cVarName = this.__489(0);
        Variable variable = G.m_game.GetVariable(cVarName);
        if (variable == null)
        {
            // A new variable takes the raw argument text, unparsed. An existing one is parsed with
            // __113, added to, and stored back as text.
            if (G.IsValidVariableName(ref cVarName))
            {
                variable = new Variable();
                variable.m_name = cVarName;
                variable.m_value = this.__489(1);
                G.m_game.m_variables.Add(cVarName, variable);
            }
            else
            {
                return false;
            }
        }
        else
        {
            variable.m_value = (G.ToInt(variable.m_value) + G.ToInt(this.__489(1))).ToString();
        }

        return true;
    }

    public bool __495()
    {
        string cVarName = this.__489(0);
        Variable variable = G.m_game.GetVariable(cVarName);
        if (variable == null)
        {
            // A missing variable counts as 0, so it takes the negated operand.
            if (G.IsValidVariableName(ref cVarName))
            {
                variable = new Variable();
                variable.m_name = cVarName;
                variable.m_value = (-G.ToInt(this.__489(1))).ToString();
                G.m_game.m_variables.Add(cVarName, variable);
            }
            else
            {
                return false;
            }
        }
        else
        {
            variable.m_value = (G.ToInt(variable.m_value) - G.ToInt(this.__489(1))).ToString();
        }

        return true;
    }

    public bool __496()
    {
        string cVarName = this.__489(0);
        Variable variable = G.m_game.GetVariable(cVarName);
        if (variable == null)
        {
            // A missing variable starts at "0" rather than being multiplied.
            if (G.IsValidVariableName(ref cVarName))
            {
                variable = new Variable();
                variable.m_name = cVarName;
                variable.m_value = "0";
                G.m_game.m_variables.Add(cVarName, variable);
            }
            else
            {
                return false;
            }
        }
        else
        {
            variable.m_value = (G.ToInt(variable.m_value) * G.ToInt(this.__489(1))).ToString();
        }

        return true;
    }

    public bool __497()
    {
        string cVarName = this.__489(0);
        Variable variable = G.m_game.GetVariable(cVarName);
        if (variable == null)
        {
            if (G.IsValidVariableName(ref cVarName))
            {
                variable = new Variable();
                variable.m_name = cVarName;
                variable.m_value = "0";
                G.m_game.m_variables.Add(cVarName, variable);
            }
            else
            {
                return false;
            }
        }
        else
        {
            int num = G.ToInt(this.__489(1));
            // Division by zero stores "0". Otherwise C# integer division truncates toward zero: 7
            // / 2 gives "3" and -7 / 2 gives "-3".
            variable.m_value = ((num == 0) ? "0" : (G.ToInt(variable.m_value) / num).ToString());
        }

        return true;
    }

    public bool __498()
    {
        string cVarName = this.__489(0);
        Variable variable = G.m_game.GetVariable(cVarName);
        if (variable == null)
        {
            if (G.IsValidVariableName(ref cVarName))
            {
                variable = new Variable();
                variable.m_name = cVarName;
                variable.m_value = "0";
                G.m_game.m_variables.Add(cVarName, variable);
            }
            else
            {
                return false;
            }
        }
        else
        {
            int num = G.ToInt(this.__489(1));
            // Modulo by zero stores "0". Otherwise the C# remainder keeps the sign of the
            // dividend: -7 % 3 gives "-1".
            variable.m_value = ((num == 0) ? "0" : (G.ToInt(variable.m_value) % num).ToString());
        }

        return true;
    }

    public bool __499()
    {
        string cVarName = this.__489(0);
        Variable variable = G.m_game.GetVariable(cVarName);
        if (variable == null)
        {
            if (G.IsValidVariableName(ref cVarName))
            {
                variable = new Variable();
                variable.m_name = cVarName;
                variable.m_value = this.__489(1);
                G.m_game.m_variables.Add(cVarName, variable);
            }
            else
            {
                return false;
            }
        }
        else
        {
            variable.m_value += this.__489(1);
        }

        return true;
    }

    public bool __500()
    {
        // The value is drawn through __129 with bounds taken from arguments 1 and 2, before the
        // variable is looked up.
        string text = G.Random(G.ToInt(this.__489(1)), G.ToInt(this.__489(2))).ToString();
        string cVarName = this.__489(0);
        Variable variable = G.m_game.GetVariable(cVarName);
        if (variable == null)
        {
            if (G.IsValidVariableName(ref cVarName))
            {
                variable = new Variable();
                variable.m_name = cVarName;
                variable.m_value = text;
                G.m_game.m_variables.Add(cVarName, variable);
            }
            else
            {
                return false;
            }
        }
        else
        {
            variable.m_value = text;
        }

        return true;
    }

    public bool __501()
    {
        string text = this.__489(0);
        // True when argument 0 equals any later argument as plain text. With only one argument the
        // result is false.
        for (int i = 1; i < this._720; i++)
        {
            if (this.__489(i) == text)
            {
                return true;
            }
        }

        return false;
    }

    public bool __502()
    {
        int num = G.ToInt(this.__489(0));
        // Each comparison is true if argument 0 stands in that relation to any one of the rest.
        // Example: less 5 3 9 is true because 5 < 9.
        for (int i = 1; i < this._720; i++)
        {
            if (num < G.ToInt(this.__489(i)))
            {
                return true;
            }
        }

        return false;
    }

    public bool __503()
    {
        int num = G.ToInt(this.__489(0));
        for (int i = 1; i < this._720; i++)
        {
            if (num <= G.ToInt(this.__489(i)))
            {
                return true;
            }
        }

        return false;
    }

    public bool __504()
    {
        int num = G.ToInt(this.__489(0));
        for (int i = 1; i < this._720; i++)
        {
            if (num > G.ToInt(this.__489(i)))
            {
                return true;
            }
        }

        return false;
    }

    public bool __505()
    {
        int num = G.ToInt(this.__489(0));
        for (int i = 1; i < this._720; i++)
        {
            if (num >= G.ToInt(this.__489(i)))
            {
                return true;
            }
        }

        return false;
    }

    public bool __506() => G.m_game.m_scenario.Succeed(G.ToInt(this.__489(0)));

    /// <summary>
    /// Only a DESTINY box that has started can be resolved. Otherwise the ids of unfinished
    /// prerequisites (_553 false) are logged as a comma list and the command fails.
    /// </summary>
    public bool __507()
    {
        Box box = G.m_game.m_scenario.GetBox(G.ToInt(this.__489(0)));
        if (box == null || box.m_type != Box.TYPE.DESTINY)
        {
            return false;
        }

        if (!box.m_entered)
        {
            string text = "";
            for (int i = 0; i < box.m_parents.Length; i++)
            {
                if (!box.m_parents[i].m_success)
                {
                    text = text + box.m_parents[i].m_id + ",";
                }
            }

            G.Alert("destiny failed (box not started) #" + box.m_id + "/" + text);
            return false;
        }

        G.m_game.Trace("destiny ok #" + box.m_id);
        // The outcome is the box given by argument 1, or a random entry of _549 when it is absent
        // or unknown.
        Box box2 = (this._720 <= 1) ? null : G.m_game.m_scenario.GetBox(G.ToInt(this.__489(1)));
        if (box2 == null)
        {
            box2 = box.m_children[G.Random(box.m_children.Length)];
        }

        // __42 runs before _549 is cut down to the single chosen box, so the box keeps only that
        // one branch afterwards.
        box.Succeed();
        box.m_children = new Box[1];
        box.m_children[0] = box2;
        return true;
    }

    public bool __508()
    {
        for (int i = 0; i < this._720; i++)
        {
            if (G.m_game.m_scenario.IsSucceeded(G.ToInt(this.__489(i))))
            {
                return true;
            }
        }

        return false;
    }

    public bool __509()
    {
        for (int i = 0; i < this._720; i++)
        {
            if (G.m_game.m_scenario.IsActive(G.ToInt(this.__489(i))))
            {
                return true;
            }
        }

        return false;
    }

    public bool __510()
    {
        for (int i = 0; i < this._720; i++)
        {
            if (G.m_game.m_scenario.IsInStep(this.__489(i)))
            {
                return true;
            }
        }

        return false;
    }

    public bool __511()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        // With only the target argument, the delay is 0 ms.
        int num = (this._720 == 1) ? 0 : G.ToInt(this.__489(1));
        Delay item = new Delay(1, (float)num / 1000f, this.__489(0));
        scene.m_gotoGoals.Add(item);
        return true;
    }

    public bool __512()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        Player player = G.m_game.FindPlayer(this.__489(0));
        if (player == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.__489(1));
        // Fails when the target is the player's own scene object.
        if (sceneObj == null || sceneObj == player.m_sceneObj)
        {
            return false;
        }

        SubObj subObj = sceneObj.m_obj.FindSubObj(this.__489(2));
        // If __469 finds no cell to approach, the player stops and the selection happens
        // immediately. Otherwise the player walks to that cell carrying a type 2 message, which
        // applies the selection on arrival.
        SceneCell sceneCell = player.m_sceneObj.GetSceneCellFromObj(sceneObj.m_obj);
        if (sceneCell == null)
        {
            player.m_sceneObj.Stop();
            G.m_game.SelectObj(sceneObj.m_obj, subObj);
        }
        else
        {
            Message message = new Message();
            message.m_type = 2;
            message.m_player = player;
            message.m_sceneObj = sceneObj;
            message.m_subObj = subObj;
            message.m_anim = player.m_obj.FindAnim(sceneCell.m_objAnim);
            message.m_dir = sceneCell.m_objDir;
            message.m_actionFrame = -2;
            message.m_state = 1;
            player.m_sceneObj.Touch(sceneCell.GetX(), sceneCell.GetY(), message, false);
        }

        return true;
    }

    public bool __513()
    {
        Player player = G.m_game.GetPlayer();
        if (player == null)
        {
            return false;
        }

        string method = this.__489(0);
        string param = this.__489(1);
        player.CheckTask(method, param);
        return true;
    }

    public bool __514()
    {
        G.m_game.m_fadeSwitchScene = false;
        G.m_game.m_fadeScene = this.__489(0);
        // The default total is 2 s, split evenly into two halves. Example: 3000 ms gives 1.5 s for
        // each phase.
        G.m_game.m_fadeDuration = ((this._720 == 1) ? 2f : ((float)G.ToInt(this.__489(1)) / 1000f));
        G.m_game.m_fadeBlackDuration = G.m_game.m_fadeDuration / 2f;
        G.m_game.m_fadeHalfDuration = G.m_game.m_fadeDuration / 2f;
        G.m_game.m_fadeTime = 0f;
        G.m_game.m_fade = 1;
        return true;
    }

    public bool __515()
    {
        G.m_game.m_shakeAxis = this.__489(0);
        // Defaults: strength 1, duration 1 s, 1000 and 0 for the last two settings. The elapsed
        // time _330 is reset.
        G.m_game.m_shake = ((this._720 <= 1) ? 1 : G.ToInt(this.__489(1)));
        G.m_game.m_shakeDuration = ((this._720 <= 2) ? 1f : ((float)G.ToInt(this.__489(2)) / 1000f));
        G.m_game.m_shakeScale = ((this._720 <= 3) ? 1000f : G.ToInt(this.__489(3)));
        G.m_game.m_shakeDamping = ((this._720 <= 4) ? 0f : G.ToInt(this.__489(4)));
        G.m_game.m_shakeTime = 0f;
        return true;
    }

    public bool __516()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        scene.m_playerSpawnIndex = ((this._720 > 0) ? G.ToInt(this.__489(0)) : (-1));
        // Argument 1 is stored as an absolute value and defaults to 16. A missing argument 0
        // stores -1.
        scene.m_playerSpawnOffset = ((this._720 > 1) ? System.Math.Abs(G.ToInt(this.__489(1))) : 16);
        return true;
    }

    public bool __517()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.__489(0));
        if (sceneObj == null)
        {
            return false;
        }

        // The zoom is given as a percentage: 250 means 2.5. Values outside 1 to 4, or a missing
        // argument, keep the scene's current zoom _709.
        float num = (this._720 >= 4) ? ((float)G.ToInt(this.__489(3)) / 100f) : 0f;
        if (num < 1f || num > 4f)
        {
            num = scene.m_zoom;
        }

        scene.m_gotoStart = true;
        scene.m_gotoScrollFrom = scene.NScrollXToScrollX();
        scene.m_gotoScrollTo = scene.XtoScrollX(sceneObj.GetX(), useField: false);
        scene.m_gotoZoomFrom = scene.m_zoom;
        scene.m_gotoZoomTo = num;
        scene.m_gotoNextScene = this.__489(1);
        scene.m_gotoZoomLoop = ((this._720 >= 3) ? ((float)G.ToInt(this.__489(2)) / 1000f) : 0f);
        scene.m_gotoCounter = 0f;
        scene.m_gotoZoomObj = sceneObj;
        scene.StartGoto();
        return true;
    }

    public bool __518()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.__489(0));
        // Only objects with _643 equal to 1 can be posted.
        if (sceneObj == null || sceneObj.m_visible != 1)
        {
            return false;
        }

        SceneCell sceneCell = sceneObj.GetSceneCellByName(this.__489(2));
        bool flag = false;
        bool flag2 = false;
        Anim anim = null;
        if (this._720 >= 4)
        {
            anim = sceneObj.m_obj.FindAnim(this.__489(3));
            if (anim != null)
            {
                flag = true;
            }
        }

        if (anim == null)
        {
            anim = sceneObj.GetAnim();
        }
        else
        {
            flag2 = true;
        }

        int num = (this._720 < 5) ? (-1) : G.ToDir(this.__489(4));
        string cFrame = this.__489(5);
        int num2 = -2;
        if (anim != null && cFrame.Length > 0)
        {
            num2 = G.ToInt(cFrame);
            // A frame below 0 or above anim._18 is clamped to _18. When no frame is given, the
            // value stays -2.
            if (num2 < 0 || num2 > anim.m_frameCount)
            {
                num2 = anim.m_frameCount;
            }
        }

        if (sceneCell == null && anim == null)
        {
            return false;
        }

        Message message = new Message();
        message.m_type = 8;
        message.m_sceneObj = sceneObj;
        message.m_post = this.__489(1);
        message.m_anim = anim;
        message.m_dir = num;
        message.m_actionFrame = num2;
        // With no target cell, the animation, direction and message apply immediately through
        // _690. When walking, a fallback animation is discarded so it cannot override the arrival
        // pose.
        if (sceneCell == null)
        {
            message.m_state = 2;
            if (flag2)
            {
                sceneObj.UseAnim(anim);
            }

            if (num != -1)
            {
                sceneObj.SetDir(num);
            }

            sceneObj.m_message = message;
        }
        else
        {
            message.m_state = 1;
            if (!flag)
            {
                message.m_anim = null;
                message.m_dir = -1;
                message.m_actionFrame = -2;
            }

            sceneObj.Touch(sceneCell.GetX(), sceneCell.GetY(), message, false);
        }

        return true;
    }

    public bool __519()
    {
        if (G.m_game.m_actionSubObj == null)
        {
            return false;
        }

        for (int i = 0; i < this._720; i++)
        {
            if (G.Compare(this.__489(i), G.m_game.m_actionSubObj.m_name) == 0)
            {
                return true;
            }
        }

        return false;
    }

    public bool __520()
    {
        if (this._720 != 1)
        {
            return false;
        }

        string aRGVAL_SCNOBJ_HOVER = "";
        Scene scene = G.m_game.GetScene();
        if (scene != null)
        {
            SceneObj sceneObj = scene.HitTestSceneObj(G.m_game.m_inputManager.m_x, G.m_game.m_inputManager.m_y, true);
            if (sceneObj != null)
            {
                aRGVAL_SCNOBJ_HOVER = sceneObj.m_obj.m_uid;
            }
        }

        string cVarName = this.__489(0);
        Variable variable = G.m_game.GetVariable(cVarName);
        if (variable == null)
        {
            if (G.IsValidVariableName(ref cVarName))
            {
                variable = new Variable();
                variable.m_name = cVarName;
                variable.m_value = aRGVAL_SCNOBJ_HOVER;
                G.m_game.m_variables.Add(cVarName, variable);
            }
        }
        else
        {
            variable.m_value = aRGVAL_SCNOBJ_HOVER;
        }

        return true;
    }

    public bool __521()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        for (int i = 0; i < this._720; i++)
        {
            SceneObj sceneObj = scene.GetSceneObj(this.__489(i));
            if (sceneObj != null)
            {
                sceneObj.ResetWalking(keepCurAnim: false);
            }
        }

        return true;
    }

    public bool __522()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.__489(0));
        if (sceneObj == null)
        {
            return false;
        }

        SceneCell sceneCell = sceneObj.GetSceneCellByName(this.__489(1));
        if (sceneCell == null)
        {
            return false;
        }

        // Argument 3 is either a scene object to face or, when no object has that name, a number
        // parsed by __124.
        string text = this.__489(3);
        int dlgSen = -1;
        SceneObj sceneObj2 = scene.GetSceneObj(text);
        if (sceneObj2 == null)
        {
            dlgSen = G.ToDir(text);
        }

        Message message = null;
        Goal goal = scene.GetGoal(this.__489(2));
        Dialog dialog = G.m_game.GetDialog(this.__489(4));
        // A message is attached only when there is something to trigger on arrival: a running
        // goal, a dialog, a face target or a number. Otherwise the walk goes ahead with a null
        // message.
        if ((goal != null && goal.m_selectedStateIndex != -1) || dialog != null || sceneObj2 != null || dlgSen != -1)
        {
            message = new Message();
            message.m_type = 9;
            message.m_sceneObj = sceneObj2;
            message.m_dir = dlgSen;
            if (goal != null && goal.m_selectedStateIndex != -1)
            {
                message.m_goal = goal;
                message.m_goalStateIndex = goal.m_selectedStateIndex;
            }

            if (dialog != null)
            {
                message.m_dialog = dialog.m_uid;
                message.m_sentenceId = G.ToInt(this.__489(5));
            }

            message.m_state = 1;
        }

        sceneObj.Touch(sceneCell.GetX(), sceneCell.GetY(), message, false);
        return true;
    }

    public bool __523()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.__489(0));
        SceneObj target = scene.GetSceneObj(this.__489(1));
        if (sceneObj == null)
        {
            return false;
        }

        // An existing chase is stopped before the new target and its two distances are assigned. A
        // missing target object is stored as null.
        if (sceneObj.m_chase != null)
        {
            sceneObj.Stop();
        }

        sceneObj.m_chase = target;
        sceneObj.m_chaseCol = G.ToInt(this.__489(2));
        sceneObj.m_chaseRow = G.ToInt(this.__489(3));
        return true;
    }

    public bool __524()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.__489(0));
        if (sceneObj == null)
        {
            return false;
        }

        // The offsets are in cells of 16000 units each, added to the value __123 returns for the
        // current position.
        sceneObj.m_posX = G.SnapToCellCenter(sceneObj.m_posX) + G.ToInt(this.__489(1)) * 16000;
        sceneObj.m_posY = G.SnapToCellCenter(sceneObj.m_posY) + G.ToInt(this.__489(2)) * 16000;
        sceneObj.SceneObj_CheckFlagAndSpeed();
        return true;
    }

    public bool __525()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.__489(0));
        if (sceneObj == null)
        {
            return false;
        }

        SceneCell sceneCell = sceneObj.GetSceneCellByName(this.__489(1));
        if (sceneCell == null)
        {
            return false;
        }

        // Cell coordinates are stored with a factor of 1000, the same scale used by the pixel
        // command below.
        sceneObj.m_posX = sceneCell.GetX() * 1000;
        sceneObj.m_posY = sceneCell.GetY() * 1000;
        sceneObj.SceneObj_CheckFlagAndSpeed();
        G.m_game.m_inputManager.UpdatePointerPath();
        return true;
    }

    public bool __526()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.__489(0));
        if (sceneObj == null)
        {
            return false;
        }

        // Placement is at the centre of the cell: 16000 units per cell plus half a cell. Example:
        // cell 3 gives 56000.
        sceneObj.m_posX = G.ToInt(this.__489(1)) * 16000 + 8000;
        sceneObj.m_posY = G.ToInt(this.__489(2)) * 16000 + 8000;
        sceneObj.SceneObj_CheckFlagAndSpeed();
        G.m_game.m_inputManager.UpdatePointerPath();
        return true;
    }

    public bool __527()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.__489(0));
        if (sceneObj == null)
        {
            return false;
        }

        sceneObj.m_posX = G.ToInt(this.__489(1)) * 1000;
        sceneObj.m_posY = G.ToInt(this.__489(2)) * 1000;
        sceneObj.SceneObj_CheckFlagAndSpeed();
        G.m_game.m_inputManager.UpdatePointerPath();
        return true;
    }

    public bool __528()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.__489(0));
        if (sceneObj == null)
        {
            return false;
        }

        // Writes the cell X and Y into the variables named by arguments 1 and 2. A name that __110
        // rejects is skipped silently.
        for (int i = 0; i < 2; i++)
        {
            string text = (i == 0) ? sceneObj.GetTileX().ToString() : sceneObj.GetTileY().ToString();
            string cVarName = this.__489(i + 1);
            Variable variable = G.m_game.GetVariable(cVarName);
            if (variable == null)
            {
                if (G.IsValidVariableName(ref cVarName))
                {
                    variable = new Variable();
                    variable.m_name = cVarName;
                    variable.m_value = text;
                    G.m_game.m_variables.Add(cVarName, variable);
                }
            }
            else
            {
                variable.m_value = text;
            }
        }

        return true;
    }

    public bool __529()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.__489(0));
        if (sceneObj == null)
        {
            return false;
        }

        for (int i = 0; i < 2; i++)
        {
            string text = (i == 0) ? sceneObj.GetX().ToString() : sceneObj.GetY().ToString();
            string cVarName = this.__489(i + 1);
            Variable variable = G.m_game.GetVariable(cVarName);
            if (variable == null)
            {
                if (G.IsValidVariableName(ref cVarName))
                {
                    variable = new Variable();
                    variable.m_name = cVarName;
                    variable.m_value = text;
                    G.m_game.m_variables.Add(cVarName, variable);
                }
            }
            else
            {
                variable.m_value = text;
            }
        }

        return true;
    }

    public bool __530()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.__489(0));
        if (sceneObj == null || sceneObj.m_visible != 1)
        {
            return false;
        }

        for (int i = 1; i < this._720; i++)
        {
            SceneCell sceneCell = sceneObj.GetSceneCellByName(this.__489(i));
            // True when the object stands on any listed cell, comparing its cell column and row
            // with _601 and _74.
            if (sceneCell != null && sceneObj.GetTileX() == sceneCell.m_col && sceneObj.GetTileY() == sceneCell.m_row)
            {
                return true;
            }
        }

        return false;
    }

    public bool __531()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.__489(0));
        if (sceneObj == null || sceneObj.m_visible != 1)
        {
            return false;
        }

        // The flag is read from the cell the object stands on. With no cell there, the result is
        // false.
        SceneCell sceneCell = sceneObj.GetSceneCell(sceneObj.GetX(), sceneObj.GetY());
        if (sceneCell == null)
        {
            return false;
        }

        for (int i = 1; i < this._720; i++)
        {
            if (sceneCell.m_flag == this.__489(i))
            {
                return true;
            }
        }

        return false;
    }

    public bool __532()
    {
        int num = G.ToInt(this.__489(2));
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.__489(0));
        if (sceneObj == null || sceneObj.m_visible != 1)
        {
            return false;
        }

        SceneObj sceneObj2 = scene.GetSceneObj(this.__489(1));
        if (sceneObj2 == null || sceneObj2.m_visible != 1)
        {
            return false;
        }

        // Both objects must be within num cells on each axis, so the area tested is a square.
        // Example: with num 1, cells (2,2) and (3,3) count as the same cell.
        if (System.Math.Abs(sceneObj.GetTileX() - sceneObj2.GetTileX()) > num)
        {
            return false;
        }

        if (System.Math.Abs(sceneObj.GetTileY() - sceneObj2.GetTileY()) > num)
        {
            return false;
        }

        return true;
    }

    public bool __533(bool withLock)
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.__489(0));
        // Objects with a pending message (_690) refuse new animations and facing changes.
        if (sceneObj == null || sceneObj.m_message != null)
        {
            return false;
        }

        Anim anim = sceneObj.m_obj.FindAnim(this.__489(1));
        if (anim != null)
        {
            sceneObj.UseAnim(anim);
            if (this._720 >= 4)
            {
                // The lock _313 is set only when a goal or dialog argument is given for the
                // animation to report back to.
                if (withLock)
                {
                    G.m_game.m_animLock = true;
                }

                sceneObj.m_animGoal = scene.GetGoal(this.__489(3));
            }

            if (this._720 >= 5)
            {
                if (withLock)
                {
                    G.m_game.m_animLock = true;
                }

                sceneObj.m_animDialog = this.__489(4);
                if (this._720 >= 6)
                {
                    sceneObj.m_animSentence = G.ToInt(this.__489(5));
                }
            }
        }

        string str = this.__489(2);
        if (str.Length > 0)
        {
            // The direction argument applies even when the animation name is unknown.
            sceneObj.SetDir(G.ToDir(str));
        }

        return true;
    }

    public bool __534()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.__489(0));
        if (sceneObj == null)
        {
            return false;
        }

        Anim anim = sceneObj.GetAnim();
        if (anim == null)
        {
            return false;
        }

        for (int i = 1; i < this._720; i++)
        {
            if (G.Compare(anim.m_name, this.__489(i)) == 0)
            {
                return true;
            }
        }

        return false;
    }

    public bool __535()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.__489(0));
        if (sceneObj == null)
        {
            return false;
        }

        Frame frame = sceneObj.GetFrame();
        if (frame == null)
        {
            return false;
        }

        for (int i = 1; i < this._720; i++)
        {
            if (frame.m_index == G.ToInt(this.__489(i)))
            {
                return true;
            }
        }

        return false;
    }

    public bool __536()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.__489(0));
        if (sceneObj == null || sceneObj.m_message != null)
        {
            return false;
        }

        SceneObj sceneObj2 = scene.GetSceneObj(this.__489(1));
        if (sceneObj2 == null)
        {
            return false;
        }

        sceneObj.SetDir(sceneObj2);
        return true;
    }

    public bool __537()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.__489(0));
        if (sceneObj == null || sceneObj.m_message != null)
        {
            return false;
        }

        sceneObj.SetDir(0);
        return true;
    }

    public bool __538()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.__489(0));
        if (sceneObj == null || sceneObj.m_message != null)
        {
            return false;
        }

        sceneObj.SetDir(1);
        return true;
    }

    public bool __539()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.__489(0));
        if (sceneObj == null || sceneObj.m_message != null)
        {
            return false;
        }

        sceneObj.SetDir(2);
        return true;
    }

    public bool __540()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.__489(0));
        if (sceneObj == null || sceneObj.m_message != null)
        {
            return false;
        }

        sceneObj.SetDir(3);
        return true;
    }

    public bool __541()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.__489(0));
        if (sceneObj == null)
        {
            return false;
        }

        SceneObj tgSceObj = scene.GetSceneObj(this.__489(1));
        if (tgSceObj == null)
        {
            return false;
        }

        int pos = -1;
        if (this._720 >= 3)
        {
            string text = this.__489(2);
            if (G.Compare(text, "LEFT") == 0)
            {
                pos = 0;
            }
            else if (G.Compare(text, "RIGHT") == 0)
            {
                pos = 1;
            }
        }

        return sceneObj.IsSeeing(tgSceObj, pos);
    }

    public bool __542()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.__489(0));
        if (sceneObj == null)
        {
            return false;
        }

        AnimDir animDir = sceneObj.GetAnimDir();
        if (animDir == null)
        {
            return false;
        }

        string text = animDir.GetName();
        for (int i = 1; i < this._720; i++)
        {
            if (G.Compare(text, this.__489(i)) == 0)
            {
                return true;
            }
        }

        return false;
    }

    public bool __543()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.__489(0));
        if (sceneObj == null || sceneObj.m_spotPaths == null || sceneObj.m_spotPaths[sceneObj.m_pathIndex] == null)
        {
            return false;
        }

        // Without a start argument, -1 goes to Start. The object snaps to the path's current spot,
        // scaled by 1000, and is marked running.
        int num = (this._720 < 2) ? (-1) : G.ToInt(this.__489(1));
        SpotPath spotPath = sceneObj.m_spotPaths[sceneObj.m_pathIndex];
        spotPath.Start(num);
        sceneObj.m_posX = spotPath.m_spots[spotPath.m_index].column * 1000;
        sceneObj.m_posY = spotPath.m_spots[spotPath.m_index].row * 1000;
        sceneObj.m_pathStarted = true;
        return true;
    }

    public bool __544()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.__489(0));
        if (sceneObj == null || sceneObj.m_spotPaths == null || sceneObj.m_spotPaths[sceneObj.m_pathIndex] == null)
        {
            return false;
        }

        SpotPath spotPath = sceneObj.m_spotPaths[sceneObj.m_pathIndex];
        spotPath.Stop();
        // Stopping also snaps the object to the spot the path rests on.
        sceneObj.m_posX = spotPath.m_spots[spotPath.m_index].column * 1000;
        sceneObj.m_posY = spotPath.m_spots[spotPath.m_index].row * 1000;
        sceneObj.m_pathStarted = false;
        return true;
    }

    public bool __545()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.__489(0));
        if (sceneObj == null || sceneObj.m_spotPaths == null || sceneObj.m_spotPaths[sceneObj.m_pathIndex] == null)
        {
            return false;
        }

        sceneObj.m_spotPaths[sceneObj.m_pathIndex].Pause();
        return true;
    }

    public bool __546()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.__489(0));
        if (sceneObj == null || sceneObj.m_spotPaths == null || sceneObj.m_spotPaths[sceneObj.m_pathIndex] == null)
        {
            return false;
        }

        sceneObj.m_spotPaths[sceneObj.m_pathIndex].Resume();
        return true;
    }

    public bool __547()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.__489(0));
        if (sceneObj == null || sceneObj.m_spotPaths == null || sceneObj.m_spotPaths[sceneObj.m_pathIndex] == null)
        {
            return false;
        }

        sceneObj.m_spotPaths[sceneObj.m_pathIndex].Continue();
        return true;
    }

    public bool __548()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        Goal goal = scene.GetGoal(this.__489(0));
        if (goal == null)
        {
            return false;
        }

        goal.Initial(this.__489(1));
        return true;
    }

    public bool __549()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        Goal goal = scene.GetGoal(this.__489(0));
        if (goal == null)
        {
            return false;
        }

        goal.End();
        return true;
    }

    public bool __550()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        for (int i = 0; i < this._720; i++)
        {
            Goal goal = scene.GetGoal(this.__489(i));
            if (goal != null && goal.m_selectedStateIndex != -1)
            {
                return true;
            }
        }

        return false;
    }

    public bool __551()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        Goal goal = (this._720 == 0) ? null : scene.GetGoal(this.__489(0));
        if (goal == null)
        {
            goal = this._53.m_goal;
        }

        if (goal == null || goal.m_selectedStateIndex == -1)
        {
            return false;
        }

        string text = this.__489(1);
        // An empty state name means the goal's first state.
        if (text == "" && goal.m_states.Length != 0)
        {
            text = goal.m_states[0].m_name;
        }

        int num = goal.GetStateIndex(text);
        if (num == -1)
        {
            return false;
        }

        int num2 = (this._720 < 3) ? 0 : G.ToInt(this.__489(2));
        if (num2 == 0)
        {
            goal.ChangeState(num);
        }
        else
        {
            Delay item = new Delay(2, (float)num2 / 1000f, goal.m_name)
            {
                m_fromState = goal.m_selectedStateIndex,
                m_toState = num
            };
            scene.m_gotoGoals.Add(item);
        }

        return true;
    }

    public bool __552()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        Goal goal = (this._720 == 0) ? null : scene.GetGoal(this.__489(0));
        if (goal == null)
        {
            goal = this._53.m_goal;
        }

        if (goal == null || goal.m_selectedStateIndex == -1)
        {
            return false;
        }

        int num = (this._720 >= 2) ? G.ToInt(this.__489(1)) : 0;
        if (num == 0)
        {
            goal.ChangeState(0);
        }
        else
        {
            Delay item = new Delay(2, (float)num / 1000f, goal.m_name)
            {
                m_fromState = goal.m_selectedStateIndex,
                m_toState = 0
            };
            scene.m_gotoGoals.Add(item);
        }

        return true;
    }
    /// <summary>
    /// Control-flow keywords for script blocks. These numeric values are part of the stored data
    /// and must not be renumbered.
    /// </summary>
    public enum COMMAND
    {
        ELSE = 0,
        ELSEIF = 1,
        ELSEIFNOT = 2,
        END = 3,
        IF = 4,
        IFNOT = 5,
        RETURN = 6,
        WHILE = 7,
        WHILENOT = 8,
        GOTO = 9
    }
}
