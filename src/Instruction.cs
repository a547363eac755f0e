using UnityEngine;
using AgeApi;

public class Instruction
{
    public Script m_script;
    public int m_jumpIfTrue;
    public int m_jumpIfFalse;
    public Instruction.COMMAND m_keyword;
    public string m_returnValue;
    public string m_commandName;
    public string[] m_params;
    public int m_paramCount;

    /// <summary>
    /// When the first argument is absent or names no goal, the goal bound to the running script
    /// (m_script.m_goal) is used instead. A goal whose m_selectedStateIndex is -1 is treated as not started and is
    /// rejected. A nonzero second argument is a delay in milliseconds: 1500 becomes a 1.5 s Delay
    /// that targets the last index, GetStateCount() - 1, instead of changing state now.
    /// </summary>
    public bool CmdLastState() { Scene scene = G.m_game.GetScene(); if (scene == null) { return false; } Goal goal = (this.m_paramCount == 0) ? null : scene.GetGoal(this.GetParam(0)); if (goal == null) { goal = this.m_script.m_goal; } if (goal == null || goal.m_selectedStateIndex == -1) { return false; } int delayMs = (this.m_paramCount >= 2) ? G.ToInt(this.GetParam(1)) : 0; if (delayMs == 0) { goal.ChangeState(goal.GetStateCount() - 1); } else { scene.m_gotoGoals.Add(new Delay(Delay.GOAL, delayMs / 1000f, goal.m_name) { m_fromState = goal.m_selectedStateIndex, m_toState = goal.GetStateCount() - 1 }); } return true; }

    /// <summary>
    /// Same goal lookup as the method above. When delayed, the target is the index after the
    /// current one, or -1 once m_selectedStateIndex + 1 reaches GetStateCount(). With 4 states and m_selectedStateIndex = 3 the queued
    /// target is -1, while the immediate path calls NextState.
    /// </summary>
    public bool CmdNextState() { Scene scene = G.m_game.GetScene(); if (scene == null) { return false; } Goal goal = (this.m_paramCount == 0) ? null : scene.GetGoal(this.GetParam(0)); if (goal == null) { goal = this.m_script.m_goal; } if (goal == null || goal.m_selectedStateIndex == -1) { return false; } int delayMs = (this.m_paramCount >= 2) ? G.ToInt(this.GetParam(1)) : 0; if (delayMs == 0) { goal.NextState(); } else { scene.m_gotoGoals.Add(new Delay(Delay.GOAL, delayMs / 1000f, goal.m_name) { m_fromState = goal.m_selectedStateIndex, m_toState = ((goal.m_selectedStateIndex + 1 < goal.GetStateCount()) ? (goal.m_selectedStateIndex + 1) : (-1)) }); } return true; }

    /// <summary>
    /// Mirror of the method above. The delayed target is m_selectedStateIndex - 1, or -1 when the current index is
    /// 0, so a queued step never goes below the first state.
    /// </summary>
    public bool CmdPrevState() { Scene scene = G.m_game.GetScene(); if (scene == null) { return false; } Goal goal = (this.m_paramCount == 0) ? null : scene.GetGoal(this.GetParam(0)); if (goal == null) { goal = this.m_script.m_goal; } if (goal == null || goal.m_selectedStateIndex == -1) { return false; } int delayMs = (this.m_paramCount >= 2) ? G.ToInt(this.GetParam(1)) : 0; if (delayMs == 0) { goal.PrevState(); } else { scene.m_gotoGoals.Add(new Delay(Delay.GOAL, delayMs / 1000f, goal.m_name) { m_fromState = goal.m_selectedStateIndex, m_toState = ((goal.m_selectedStateIndex - 1 >= 0) ? (goal.m_selectedStateIndex - 1) : (-1)) }); } return true; }

    /// <summary>
    /// An empty first argument skips the scene lookup and falls back to the script's own goal.
    /// Every later argument is a state name: the result is true if any name resolves, through
    /// GetStateIndex, to the goal's current index. With one argument there is nothing to match, so the
    /// result is false.
    /// </summary>
    public bool CmdIsState() { Scene scene = G.m_game.GetScene(); if (scene == null) { return false; } string text = this.GetParam(0); Goal goal = (text.Length == 0) ? null : scene.GetGoal(text); if (goal == null) { goal = this.m_script.m_goal; } if (goal == null) { return false; } for (int i = 1; i < this.m_paramCount; i++) { int stateIndex = goal.GetStateIndex(this.GetParam(i)); if (goal.m_selectedStateIndex == stateIndex) { return true; } } return false; }

    /// <summary>
    /// m_sceneIndex is an index into m_scenes, with -1 meaning unset, which always yields false. The test is
    /// true if any argument equals that entry's name under G.Compare.
    /// </summary>
    public bool CmdIsScene() { if (this.m_paramCount == 0 || G.m_game.m_sceneIndex == -1) { return false; } for (int i = 0; i < this.m_paramCount; i++) { if (G.Compare(this.GetParam(i), G.m_game.m_scenes[G.m_game.m_sceneIndex].m_uid) == 0) { return true; } } return false; }

    /// <summary>
    /// Same test as the method above, but against the m_oldSceneIndex index instead of m_sceneIndex.
    /// </summary>
    public bool CmdIsOldScene() { if (this.m_paramCount == 0 || G.m_game.m_oldSceneIndex == -1) { return false; } for (int i = 0; i < this.m_paramCount; i++) { if (G.Compare(this.GetParam(i), G.m_game.m_scenes[G.m_game.m_oldSceneIndex].m_uid) == 0) { return true; } } return false; }

    /// <summary>
    /// The jump fails when FindScene finds no scene by that name. If CanPlayEffects is false, the switch through
    /// ChangeScene happens at once. Otherwise a two-phase fade is armed, with each half taking half the
    /// total. Example: an argument of 800 ms gives m_fadeDuration = 0.8 and m_fadeHalfDuration = 0.4.
    /// </summary>
    public bool CmdJump() { string text = this.GetParam(0); if (G.m_game.FindScene(text) == null) { return false; } if (!this.m_script.CanPlayEffects()) { G.m_game.ChangeScene(text, false, false); } else { G.m_game.m_fadeSwitchScene = true; G.m_game.m_fadeOut = true; G.m_game.m_fadeBlack = false; G.m_game.m_fadeIn = false; G.m_game.m_fadeScene = text; G.m_game.m_fadeDuration = G.ToInt(this.GetParam(1)) / 1000f; G.m_game.m_fadeBlackDuration = 0f; G.m_game.m_fadeHalfDuration = G.m_game.m_fadeDuration / 2f; G.m_game.m_fadeTime = 0f; G.m_game.m_fade = 1; } return true; }

    /// <summary>
    /// Jumps to the scene stored at index m_oldSceneIndex of m_scenes and fails while that index is -1. The fade
    /// duration comes from the first argument here, because there is no scene-name argument.
    /// </summary>
    public bool CmdJumpBack() { if (G.m_game.m_oldSceneIndex == -1) { return false; } string text = G.m_game.m_scenes[G.m_game.m_oldSceneIndex].m_uid; if (!this.m_script.CanPlayEffects()) { G.m_game.ChangeScene(text, false, false); } else { G.m_game.m_fadeSwitchScene = true; G.m_game.m_fadeOut = true; G.m_game.m_fadeBlack = false; G.m_game.m_fadeIn = false; G.m_game.m_fadeScene = text; G.m_game.m_fadeDuration = G.ToInt(this.GetParam(0)) / 1000f; G.m_game.m_fadeBlackDuration = 0f; G.m_game.m_fadeHalfDuration = G.m_game.m_fadeDuration / 2f; G.m_game.m_fadeTime = 0f; G.m_game.m_fade = 1; } return true; }

    public bool CmdShowBackground() { Scene scene = this.GetScene(0); if (scene == null) { return false; } scene.m_layerBack.Show(value: true); return true; }

    public bool CmdHideBackground() { Scene scene = this.GetScene(0); if (scene == null) { return false; } scene.m_layerBack.Show(value: false); return true; }

    /// <summary>
    /// Mask letters "A" to "D" map to slots 0 to 3, and any other text fails the command. The fade
    /// only runs when a nonzero duration is given and the scene is the current one. Otherwise the
    /// mask appears at once and m_gotoMaskOpacityCounters is cleared. m_gotoMaskOpacityCounters = 1 marks a fade in progress, m_gotoMaskOpacityCounterSpeeds is the
    /// elapsed time and m_gotoMaskOpacityAdditions is the total in seconds.
    /// </summary>
    public bool CmdShowSceneMask() { Scene scene = this.GetScene(0); if (scene == null) { return false; } int sceneMask = -1; switch (this.GetParam(1)) { case "A": sceneMask = 0; break; case "B": sceneMask = 1; break; case "C": sceneMask = 2; break; case "D": sceneMask = 3; break; default: return false; } if (scene.m_masks[sceneMask] == null) { return false; } float fadeDuration = (this.m_paramCount >= 3) ? (G.ToInt(this.GetParam(2)) / 1000f) : 0f; if (fadeDuration == 0f || scene != G.m_game.GetScene()) { scene.m_masks[sceneMask].Show(value: true); scene.m_gotoMaskOpacityCounters[sceneMask] = 0f; } else { scene.m_masks[sceneMask].Show(value: true); scene.m_gotoMaskOpacityCounters[sceneMask] = 1f; scene.m_gotoMaskOpacityCounterSpeeds[sceneMask] = 0f; scene.m_gotoMaskOpacityAdditions[sceneMask] = fadeDuration; } return true; }

    /// <summary>
    /// Hiding with a fade leaves the mask enabled and sets m_gotoMaskOpacityCounters to -1, so the disabling happens
    /// through that fade state. Only the instant path calls Show(false) directly.
    /// </summary>
    public bool CmdHideSceneMask() { Scene scene = this.GetScene(0); if (scene == null) { return false; } int sceneMask = -1; switch (this.GetParam(1)) { case "A": sceneMask = 0; break; case "B": sceneMask = 1; break; case "C": sceneMask = 2; break; case "D": sceneMask = 3; break; default: return false; } if (scene.m_masks[sceneMask] == null) { return false; } float fadeDuration = (this.m_paramCount >= 3) ? (G.ToInt(this.GetParam(2)) / 1000f) : 0f; if (fadeDuration == 0f || scene != G.m_game.GetScene()) { scene.m_masks[sceneMask].Show(value: false); scene.m_gotoMaskOpacityCounters[sceneMask] = 0f; } else { scene.m_gotoMaskOpacityCounters[sceneMask] = -1f; scene.m_gotoMaskOpacityCounterSpeeds[sceneMask] = 0f; scene.m_gotoMaskOpacityAdditions[sceneMask] = fadeDuration; } return true; }

    /// <summary>
    /// Opacity is given as a percentage, and the result of G.Clamp on the value divided by 100 is
    /// stored. Example: 40 becomes 0.4. When the third argument is missing, the opacity is 1.
    /// </summary>
    public bool CmdSetSceneMaskOpacity() { Scene scene = this.GetScene(0); if (scene == null) { return false; } int sceneMask = -1; switch (this.GetParam(1)) { case "A": sceneMask = 0; break; case "B": sceneMask = 1; break; case "C": sceneMask = 2; break; case "D": sceneMask = 3; break; default: return false; } if (scene.m_masks[sceneMask] == null) { return false; } float opacity = (this.m_paramCount >= 3) ? G.Clamp(G.ToInt(this.GetParam(2)) / 100f) : 1f; scene.m_gotoMaskOpacityToValues[sceneMask] = opacity; return true; }

    /// <summary>
    /// Argument 0 selects the scene, so shader names start at index 1. If nothing ends up in the
    /// list, it is refilled from the scene's m_scriptShaders, so the list is never left empty.
    /// </summary>
    public bool CmdSetSceneShaders() { Scene scene = this.GetScene(0); if (scene == null) { return false; } scene.m_shaders.Clear(); for (int i = 1; i < this.m_paramCount; i++) { scene.m_shaders.Add(G.m_game.GetShader(this.GetParam(i))); } if (scene.m_shaders.Count() == 0) { scene.m_shaders.Copy(scene.m_scriptShaders); } return true; }

    /// <summary>
    /// A missing third argument sets the door title index to 0.
    /// </summary>
    public bool CmdSetDoorTitle() { Scene scene = this.GetScene(0); if (scene == null) { return false; } SceneDoor sceneDoor = scene.GetDoor(this.GetParam(1)); if (sceneDoor == null) { return false; } sceneDoor.m_title.m_sub = ((this.m_paramCount >= 3) ? G.ToInt(this.GetParam(2)) : 0); return true; }

    public bool CmdShowLabel() { Scene scene = this.GetScene(0); if (scene == null) { return false; } for (int i = 1; i < this.m_paramCount; i++) { SceneLabel sceneLabel = scene.GetLabel(this.GetParam(i)); if (sceneLabel != null) { sceneLabel.m_visible = true; } } return true; }

    public bool CmdHideLabel() { Scene scene = this.GetScene(0); if (scene == null) { return false; } for (int i = 1; i < this.m_paramCount; i++) { SceneLabel sceneLabel = scene.GetLabel(this.GetParam(i)); if (sceneLabel != null) { sceneLabel.m_visible = false; } } return true; }

    /// <summary>
    /// The title index is read from argument 2. A missing argument gives whatever ToInt returns for
    /// "".
    /// </summary>
    public bool CmdSetLabelTitle() { Scene scene = this.GetScene(0); if (scene == null) { return false; } SceneLabel sceneLabel = scene.GetLabel(this.GetParam(1)); if (sceneLabel == null) { return false; } sceneLabel.m_title.m_sub = G.ToInt(this.GetParam(2)); return true; }

    /// <summary>
    /// BreakText is called after changing the text index, and again in the next method after replacing
    /// the text, so the label reflects its new content.
    /// </summary>
    public bool CmdSetLabelText() { Scene scene = this.GetScene(0); if (scene == null) { return false; } SceneLabel sceneLabel = scene.GetLabel(this.GetParam(1)); if (sceneLabel == null) { return false; } sceneLabel.m_term.m_sub = G.ToInt(this.GetParam(2)); sceneLabel.BreakText(); return true; }

    public bool CmdReplaceLabelText() { Scene scene = this.GetScene(0); if (scene == null) { return false; } SceneLabel sceneLabel = scene.GetLabel(this.GetParam(1)); if (sceneLabel == null) { return false; } sceneLabel.m_text = this.GetParam(2); sceneLabel.BreakText(); return true; }

    /// <summary>
    /// All global objects have their title index reset first. Then, in the current scene only,
    /// every scene object gets back its flag, sheet and path values, default STOP/TALK/WALK
    /// animations, direction 1 and a stopped state, and is made visible.
    /// </summary>
    public bool CmdResetObjects() { for (int i = 0; i < G.m_game.m_objs.Length; i++) { G.m_game.m_objs[i].m_title.m_sub = 0; } Scene scene = G.m_game.GetScene(); if (scene != null) { for (int j = 0; j < scene.m_objs.Length; j++) { SceneObj sceneObj = scene.m_objs[j]; sceneObj.m_flag = ""; sceneObj.m_sheetIndex = 0; sceneObj.m_pathIndex = 0; sceneObj.m_pathStarted = false; sceneObj.m_animStop = "STOP"; sceneObj.m_animTalk = "TALK"; sceneObj.m_animWalk = "WALK"; sceneObj.SetDir(AnimDir.RIGHT); sceneObj.ResetWalking(keepCurAnim: false); G.m_game.SetObjVisible(scene.m_uid, sceneObj.m_obj.m_uid, visible: true); } } return true; }

    /// <summary>
    /// Revival only clears m_killed. The next method does the same but also reloads the object's data
    /// from the asset, through Init.
    /// </summary>
    public bool CmdRevive() { for (int i = 0; i < this.m_paramCount; i++) { Obj obj = G.m_game.GetObj(this.GetParam(i)); if (obj != null && obj.m_killed) { obj.m_killed = false; } } return true; }

    /// <summary>
    /// The asset is opened once for the whole list and closed after the loop. If it cannot be
    /// opened, no object is touched and the result is false.
    /// </summary>
    public bool CmdReviveNow() { Asset asset = G.GetAsset(G.m_graphicsFile, write: false); if (asset == null) { return false; } for (int i = 0; i < this.m_paramCount; i++) { Obj obj = G.m_game.GetObj(this.GetParam(i)); if (obj != null && obj.m_killed) { obj.m_killed = false; obj.Init(asset, G.m_game.GetScene()); } } asset.Close(); return true; }

    public bool CmdKill() { for (int i = 0; i < this.m_paramCount; i++) { Obj obj = G.m_game.GetObj(this.GetParam(i)); if (obj != null && !obj.m_killed) { obj.m_killed = true; } } return true; }

    /// <summary>
    /// The object is hidden everywhere, through an empty scene name, before it is marked dead. Deinit
    /// then runs only when the object was alive.
    /// </summary>
    public bool CmdKillNow() { for (int i = 0; i < this.m_paramCount; i++) { string text = this.GetParam(i); G.m_game.SetObjVisible("", text, visible: false); Obj obj = G.m_game.GetObj(text); if (obj != null && !obj.m_killed) { obj.m_killed = true; obj.Deinit(null, null); } } return true; }

    /// <summary>
    /// Components missing from the color argument fall back to the current color m_textColor, scaled from
    /// 0..1 to 0..255. The color text is upper-cased before parsing.
    /// </summary>
    public bool CmdSetColor() { Obj obj = G.m_game.GetObj(this.GetParam(0)); if (obj == null) { return false; } UnityEngine.Color curColor = G.m_game.m_textColor; obj.m_textColor = G.ToColorWithDefaults(this.GetParam(1).ToUpper(), (int)(curColor.r * 255f), (int)(curColor.g * 255f), (int)(curColor.b * 255f)); return true; }

    public bool CmdSetTitle() { Obj obj = G.m_game.GetObj(this.GetParam(0)); if (obj == null) { return false; } obj.m_title.m_sub = G.ToInt(this.GetParam(1)); return true; }

    /// <summary>
    /// The icon index is clamped to 0..3. Requesting the current index returns false and reloads
    /// nothing. Otherwise the old icon's Deinit runs before m_icon changes, and the new icon, where the
    /// slot has one, is loaded from the asset.
    /// </summary>
    public bool CmdSetIcon() { Obj obj = G.m_game.GetObj(this.GetParam(0)); if (obj == null) { return false; } int b = G.Clamp(G.ToInt(this.GetParam(1)), 0, 3); if (b == obj.m_icon) { return false; } if (obj.GetIcon() != null) { obj.GetIcon().Deinit(); } obj.m_icon = b; Asset asset = G.GetAsset(G.m_graphicsFile, write: false); if (asset != null) { if (obj.GetIcon() != null) { obj.GetIcon().Init(asset); } asset.Close(); } return true; }

    /// <summary>
    /// Each argument may carry a scene and object pair split by SplitSceneAndObj. The two strings are reused
    /// across iterations and receive new values on each pass.
    /// </summary>
    public bool CmdShow() { string sceneName = ""; string objName = ""; for (int i = 0; i < this.m_paramCount; i++) { G.SplitSceneAndObj(this.GetParam(i), ref sceneName, ref objName); G.m_game.SetObjVisible(sceneName, objName, visible: true); } return true; }

    public bool CmdHide() { string sceneName = ""; string objName = ""; for (int i = 0; i < this.m_paramCount; i++) { G.SplitSceneAndObj(this.GetParam(i), ref sceneName, ref objName); G.m_game.SetObjVisible(sceneName, objName, visible: false); } return true; }

    /// <summary>
    /// True as soon as any listed scene object exists with m_visible equal to 1.
    /// </summary>
    public bool CmdIsVisible() { string sceneName = string.Empty; string objName = string.Empty; for (int i = 0; i < this.m_paramCount; i++) { G.SplitSceneAndObj(this.GetParam(i), ref sceneName, ref objName); SceneObj sceneObj = G.m_game.FindSceneObj(sceneName, objName); if (sceneObj != null && sceneObj.m_visible == 1) { return true; } } return false; }

    /// <summary>
    /// An empty argument restores the default STOP, TALK or WALK animation. If the object has no
    /// pending message (m_message) and is playing the old default for a role that changed, it is
    /// switched to the new default at once. This way an idle or walking character does not keep
    /// playing a stale animation.
    /// </summary>
    public bool CmdSetDefaultAnims() { string stopParam = this.GetParam(1); string talkParam = this.GetParam(2); string walkParam = this.GetParam(3); string stopAnim = (stopParam.Length == 0) ? "STOP" : stopParam; string talkAnim = (talkParam.Length == 0) ? "TALK" : talkParam; string walkAnim = (walkParam.Length == 0) ? "WALK" : walkParam; Scene scene = null; SceneObj sceneObj = null; if (!this.FindSceneObj(this.GetParam(0), ref scene, ref sceneObj)) { return false; } string oldStopAnim = sceneObj.m_animStop; string oldTalkAnim = sceneObj.m_animTalk; string oldWalkAnim = sceneObj.m_animWalk; sceneObj.m_animStop = stopAnim; sceneObj.m_animTalk = talkAnim; sceneObj.m_animWalk = walkAnim; if (sceneObj.m_message == null && sceneObj.m_anim != null) { if (sceneObj.m_anim.m_name == oldStopAnim && sceneObj.m_animStop != oldStopAnim) { sceneObj.UseAnim(sceneObj.m_animStop); } if (sceneObj.m_anim.m_name == oldTalkAnim && sceneObj.m_animTalk != oldTalkAnim) { sceneObj.UseAnim(sceneObj.m_animTalk); } if (sceneObj.m_anim.m_name == oldWalkAnim && sceneObj.m_animWalk != oldWalkAnim) { sceneObj.UseAnim(sceneObj.m_animWalk); } } return true; }

    /// <summary>
    /// Same rule as the method above, limited to the stop animation.
    /// </summary>
    public bool CmdSetDefaultStop() { string animParam = this.GetParam(1); string stopAnim = (animParam.Length == 0) ? "STOP" : animParam; Scene scene = null; SceneObj sceneObj = null; if (!this.FindSceneObj(this.GetParam(0), ref scene, ref sceneObj)) { return false; } string oldStopAnim = sceneObj.m_animStop; sceneObj.m_animStop = stopAnim; if (sceneObj.m_message == null && sceneObj.m_anim != null && sceneObj.m_anim.m_name == oldStopAnim && sceneObj.m_animStop != oldStopAnim) { sceneObj.UseAnim(sceneObj.m_animStop); } return true; }

    public bool CmdSetDefaultWalk() { string animParam = this.GetParam(1); string walkAnim = (animParam.Length == 0) ? "WALK" : animParam; Scene scene = null; SceneObj sceneObj = null; if (!this.FindSceneObj(this.GetParam(0), ref scene, ref sceneObj)) { return false; } string oldWalkAnim = sceneObj.m_animWalk; sceneObj.m_animWalk = walkAnim; if (sceneObj.m_message == null && sceneObj.m_anim != null && sceneObj.m_anim.m_name == oldWalkAnim && sceneObj.m_animWalk != oldWalkAnim) { sceneObj.UseAnim(sceneObj.m_animWalk); } return true; }

    public bool CmdSetDefaultTalk() { string animParam = this.GetParam(1); string talkAnim = (animParam.Length == 0) ? "TALK" : animParam; Scene scene = null; SceneObj sceneObj = null; if (!this.FindSceneObj(this.GetParam(0), ref scene, ref sceneObj)) { return false; } string oldTalkAnim = sceneObj.m_animTalk; sceneObj.m_animTalk = talkAnim; if (sceneObj.m_message == null && sceneObj.m_anim != null && sceneObj.m_anim.m_name == oldTalkAnim && sceneObj.m_animTalk != oldTalkAnim) { sceneObj.UseAnim(sceneObj.m_animTalk); } return true; }

    public bool CmdSetFlag() { Scene scene = null; SceneObj sceneObj = null; if (!this.FindSceneObj(this.GetParam(0), ref scene, ref sceneObj)) { return false; } sceneObj.m_flag = this.GetParam(1); return true; }

    /// <summary>
    /// True when the object's flag equals any later argument. An object whose flag is "" matches an
    /// empty argument.
    /// </summary>
    public bool CmdHasFlag() { Scene scene = null; SceneObj sceneObj = null; if (!this.FindSceneObj(this.GetParam(0), ref scene, ref sceneObj)) { return false; } for (int i = 1; i < this.m_paramCount; i++) { if (sceneObj.m_flag == this.GetParam(i)) { return true; } } return false; }

    /// <summary>
    /// Negative heights are ignored, yet the command still reports success.
    /// </summary>
    public bool CmdSetHeight() { SceneObj sceneObj = this.GetSceneObj(0); if (sceneObj == null) { return false; } int height = G.ToInt(this.GetParam(1)); if (height >= 0) { sceneObj.m_zOffset = height; } return true; }

    /// <summary>
    /// The sheet index must be in 0..7. Values outside that range fail without changing m_sheetIndex.
    /// </summary>
    public bool CmdSetSheet() { SceneObj sceneObj = this.GetSceneObj(0); if (sceneObj == null) { return false; } int sheetIndex = G.ToInt(this.GetParam(1)); if (sheetIndex < 0 || sheetIndex >= 8) { return false; } sceneObj.m_sheetIndex = sheetIndex; return true; }

    /// <summary>
    /// The path index defaults to 0 and must be in 0..7 with a non-null slot in m_spotPaths. Selecting a
    /// path also marks it as not running (m_pathStarted = false), so startPath is still needed.
    /// </summary>
    public bool CmdSetPath() { SceneObj sceneObj = this.GetSceneObj(0); if (sceneObj == null || sceneObj.m_spotPaths == null) { return false; } int pathIndex = (this.m_paramCount >= 2) ? G.ToInt(this.GetParam(1)) : 0; if (pathIndex < 0 || pathIndex >= 8 || sceneObj.m_spotPaths[pathIndex] == null) { return false; } sceneObj.m_pathIndex = pathIndex; sceneObj.m_pathStarted = false; return true; }

    public bool CmdSaid() { Dialog dialog = G.m_game.GetDialog(this.GetParam(0)); if (dialog == null) { return false; } Sentence sentence = dialog.m_root.FindSentence(G.ToInt(this.GetParam(1))); if (sentence == null) { return false; } return sentence.m_visited; }

    /// <summary>
    /// A sentence that is not active (m_isChoice false) always reports false, whatever m_visible holds.
    /// </summary>
    public bool CmdHasChoice() { Dialog dialog = G.m_game.GetDialog(this.GetParam(0)); if (dialog == null) { return false; } Sentence sentence = dialog.m_root.FindSentence(G.ToInt(this.GetParam(1))); if (sentence == null || !sentence.m_isChoice) { return false; } return sentence.m_visible; }

    /// <summary>
    /// Showing a choice whose m_onShow links to a PUZZLE box also resolves that box through Succeed.
    /// This only happens when the box is started (m_entered). If it is not started, the choice stays
    /// shown, the unfinished prerequisite ids are logged, and the result is false. Missing dialogs
    /// or sentences still return true.
    /// </summary>
    public bool CmdShowChoice() { Dialog dialog = G.m_game.GetDialog(this.GetParam(0)); if (dialog != null) { Sentence sentence = dialog.m_root.FindSentence(G.ToInt(this.GetParam(1))); if (sentence != null && sentence.m_isChoice) { sentence.m_visible = true; Box box = G.m_game.m_scenario.GetBox(sentence.m_onShow); if (box != null && box.m_type == Box.TYPE.PUZZLE) { if (box.m_entered) { box.Succeed(); G.m_game.Trace("success ok from ShowChoice #" + box.m_id); } else { string text = ""; for (int i = 0; i < box.m_parents.Length; i++) { if (!box.m_parents[i].m_success) { text = text + box.m_parents[i].m_id + ","; } } G.Alert("success failed from ShowChoice (box not started) #" + box.m_id + "/" + text); return false; } } } } return true; }

    public bool CmdHideChoice() { Dialog dialog = G.m_game.GetDialog(this.GetParam(0)); if (dialog != null) { Sentence sentence = dialog.m_root.FindSentence(G.ToInt(this.GetParam(1))); if (sentence != null && sentence.m_isChoice) { sentence.m_visible = false; } } return true; }

    public bool CmdTalk() { G.m_game.StartDialog(this.GetParam(0), G.ToInt(this.GetParam(1))); return true; }

    public bool CmdShutup() { G.m_game.StopDialog(); return true; }

    /// <summary>
    /// The dialog sub-choice number m_choiceDepth is compared as text, so the arguments must match its
    /// ToString form exactly.
    /// </summary>
    public bool CmdIsSubChoice() { string text = G.m_game.m_menuDialog.m_choiceDepth.ToString(); for (int i = 0; i < this.m_paramCount; i++) { if (this.GetParam(i) == text) { return true; } } return false; }

    public bool CmdIsTalking() => G.m_game.m_menuDialog.IsActive();

    /// <summary>
    /// The new controlled object is always stored, but the scene link m_sceneObj is rebuilt only when
    /// this player is the active one (GetPlayer) and the scene is loaded. UpdateGotoPlayer then runs again for
    /// that scene.
    /// </summary>
    public bool CmdControl() { Player player = G.m_game.FindPlayer(this.GetParam(0)); if (player == null) { return false; } player.m_obj = G.m_game.GetObj(this.GetParam(1)); player.m_sceneObj = null; Scene scene = G.m_game.GetScene(); if (scene != null && player == G.m_game.GetPlayer() && player.m_obj != null) { player.m_sceneObj = scene.GetSceneObj(player.m_obj); scene.UpdateGotoPlayer(); } return true; }

    public bool CmdSwitch() => G.m_game.SwitchPlayer(this.GetParam(0));

    public bool CmdSetPlayerList() { if (this.m_paramCount == 0) { G.m_game.SetPlayerList(new string[0]); } else { string[] playerIds = new string[this.m_paramCount]; for (int i = 0; i < this.m_paramCount; i++) { playerIds[i] = this.GetParam(i); } G.m_game.SetPlayerList(playerIds); } return true; }

    public bool CmdIsPlayer() { if (G.m_game.m_playerIndex == -1) { return false; } for (int i = 0; i < this.m_paramCount; i++) { if (G.Compare(this.GetParam(i), G.m_game.m_players[G.m_game.m_playerIndex].m_uid) == 0) { return true; } } return false; }

    /// <summary>
    /// The position is reset to -1/-1, which is left for the scene entry code to interpret.
    /// </summary>
    public bool CmdSetPlayerScene() { Player player = G.m_game.FindPlayer(this.GetParam(0)); if (player == null) { return false; } player.m_lastScene = G.m_game.FindScene(this.GetParam(1)); player.m_lastX1K = -1; player.m_lastY1K = -1; return true; }

    /// <summary>
    /// Each item held is moved in turn, so a player named twice keeps its items. Items are appended
    /// to the target with index -1.
    /// </summary>
    public bool CmdTransfer() { Player source = G.m_game.FindPlayer(this.GetParam(0)); Player target = G.m_game.FindPlayer(this.GetParam(1)); if (source != null && target != null) { foreach (Obj obj in source.m_items.ToArray()) { source.RemoveItem(obj); target.AddItem(obj, -1); } return true; } return false; }

    /// <summary>
    /// Effects are only allowed when CanPlayEffects holds. Each item is hidden in every scene named by its
    /// argument, removed from its current owner, and appended to the player. The effect StartTakeEffect needs
    /// the object to have an icon (GetIcon).
    /// </summary>
    public bool CmdTake(bool withFx) { Player player = G.m_game.FindPlayer(this.GetParam(0)); if (player == null) { return false; } if (!this.m_script.CanPlayEffects()) { withFx = false; } string sceneName = ""; string objName = ""; for (int i = 1; i < this.m_paramCount; i++) { G.SplitSceneAndObj(this.GetParam(i), ref sceneName, ref objName); G.m_game.SetObjVisible(sceneName, objName, visible: false); Obj obj = G.m_game.GetObj(objName); if (obj == null) { continue; } Player owner = obj.GetPlayer(); if (owner != null) { owner.RemoveItem(obj); } player.AddItem(obj, -1); if (withFx && obj.GetIcon() != null) { G.m_game.StartTakeEffect(obj); } } return true; }

    /// <summary>
    /// The replaced item (argument 1) must belong to this player and the new item (argument 2) must
    /// exist. The new item is first taken from its owner, and then the old item's slot is looked up
    /// again. This second lookup is needed because removing from the same player can shift the
    /// index. The old item goes to the player from GetDumpPlayer, and the new item is placed into that
    /// slot.
    /// </summary>
    public bool CmdReplace(bool withFx) { Player player = G.m_game.FindPlayer(this.GetParam(0)); if (player == null) { return false; } if (!this.m_script.CanPlayEffects()) { withFx = false; } string[] sceneNames = new string[2]; string[] objNames = new string[2]; Obj[] items = new Obj[2]; Player[] owners = new Player[2]; for (int i = 0; i < 2; i++) { sceneNames[i] = ""; objNames[i] = ""; G.SplitSceneAndObj(this.GetParam(i + 1), ref sceneNames[i], ref objNames[i]); G.m_game.SetObjVisible(sceneNames[i], objNames[i], visible: false); items[i] = G.m_game.GetObj(objNames[i]); owners[i] = (items[i] != null) ? items[i].GetPlayer() : null; } if (owners[0] == null || player != owners[0] || items[1] == null) { return false; } if (player.GetItemIndex(items[0]) == -1) { return false; } if (owners[1] != null) { owners[1].RemoveItem(items[1]); } int oldItemIndex = player.GetItemIndex(items[0]); if (oldItemIndex == -1) { return false; } owners[0].RemoveItem(items[0]); G.m_game.GetDumpPlayer().AddItem(items[0], -1); player.AddItem(items[1], oldItemIndex); if (withFx && items[1].GetIcon() != null) { G.m_game.StartTakeEffect(items[1]); } return true; }

    /// <summary>
    /// The items go to the player returned by GetDumpPlayer after leaving their current owner.
    /// </summary>
    public bool CmdDump() { string sceneName = ""; string objName = ""; for (int i = 0; i < this.m_paramCount; i++) { G.SplitSceneAndObj(this.GetParam(i), ref sceneName, ref objName); G.m_game.SetObjVisible(sceneName, objName, visible: false); Obj obj = G.m_game.GetObj(objName); if (obj == null) { continue; } Player player = obj.GetPlayer(); if (player != null) { player.RemoveItem(obj); } G.m_game.GetDumpPlayer().AddItem(obj, -1); } return true; }

    public bool CmdHas() { Player player = G.m_game.FindPlayer(this.GetParam(0)); if (player == null) { return false; } for (int i = 1; i < this.m_paramCount; i++) { if (player.HasItem(G.m_game.GetObj(this.GetParam(i)))) { return true; } } return false; }

    /// <summary>
    /// After enabling scrolling, UpdateGotoPlayer is re-run on the current scene so the change takes effect.
    /// </summary>
    public bool CmdEnableScrolling() { Player player = G.m_game.FindPlayer(this.GetParam(0)); if (player == null) { return false; } player.m_scrolling = true; Scene scene = G.m_game.GetScene(); if (scene != null) { scene.UpdateGotoPlayer(); } return true; }

    public bool CmdDisableScrolling() { Player player = G.m_game.FindPlayer(this.GetParam(0)); if (player == null) { return false; } player.m_scrolling = false; return true; }

    /// <summary>
    /// Sound commands do nothing and fail when CanPlayEffects is false. The volume is a percentage, 1 when
    /// omitted. A nonzero third argument makes the sound loop.
    /// </summary>
    public bool CmdPlaySound() { if (!this.m_script.CanPlayEffects()) { return false; } string text = this.GetParam(1); float volume = (text == "") ? 1f : G.Clamp(G.ToInt(text) / 100f); bool infinite = G.ToInt(this.GetParam(2)) != 0; Sound sound = G.m_game.GetSound(this.GetParam(0)); if (sound != null) { sound.m_loop = infinite; sound.Play(volume); } return true; }

    /// <summary>
    /// An empty argument stops every sound through StopAllSounds and ends the loop. Named sounds listed
    /// after it are not processed.
    /// </summary>
    public bool CmdStopSound() { if (!this.m_script.CanPlayEffects()) { return false; } for (int i = 0; i < this.m_paramCount; i++) { if (this.GetParam(i) == "") { G.m_game.StopAllSounds(); break; } Sound sound = G.m_game.GetSound(this.GetParam(i)); if (sound != null) { sound.Stop(); } } return true; }

    public bool CmdHasSound() { if (!this.m_script.CanPlayEffects()) { return false; } for (int i = 0; i < this.m_paramCount; i++) { Sound sound = G.m_game.GetSound(this.GetParam(i)); if (sound != null && sound.IsPlaying()) { return true; } } return false; }

    /// <summary>
    /// The volume defaults to 1 and is otherwise a clamped percentage.
    /// </summary>
    public bool CmdPlaySong() { float volume = (this.m_paramCount >= 2) ? G.Clamp(G.ToInt(this.GetParam(1)) / 100f) : 1f; return G.m_game.PlayMusic(this.GetParam(0), volume); }

    /// <summary>
    /// Crossfading to the song already playing (m_currentSong) fails without restarting it. The duration is
    /// in milliseconds, clamped to 0..10 s, and defaults to 2 s. The volume is a percentage that
    /// defaults to 1.
    /// </summary>
    public bool CmdCrossfadeSong() { if (G.m_game.m_currentSong != null && G.Compare(this.GetParam(0), G.m_game.m_currentSong.m_name) == 0) { return false; } float fadeDuration = (this.m_paramCount >= 2) ? G.Clamp(G.ToInt(this.GetParam(1)) / 1000f, 0f, 10f) : 2f; float volume = (this.m_paramCount >= 3) ? G.Clamp(G.ToInt(this.GetParam(2)) / 100f) : 1f; return G.m_game.CrossfadeSong(this.GetParam(0), fadeDuration, volume, false); }

    /// <summary>
    /// Returns to the song stored in m_lastSong at its saved volume m_lastSongVolume. The duration follows the same
    /// 0..10 s clamp with a 2 s default.
    /// </summary>
    public bool CmdCrossfadeLastSong() { float fadeDuration = (this.m_paramCount >= 1) ? G.Clamp(G.ToInt(this.GetParam(0)) / 1000f, 0f, 10f) : 2f; return G.m_game.CrossfadeSong(G.m_game.m_lastSong, fadeDuration, G.m_game.m_lastSongVolume, false); }

    /// <summary>
    /// With no argument the song stops instantly, because the fade-out is 0.
    /// </summary>
    public bool CmdStopSong() { float fadeOutDuration = (this.m_paramCount == 0) ? 0f : G.Clamp(G.ToInt(this.GetParam(0)) / 1000f, 0f, 10f); G.m_game.StopSong(fadeOutDuration); return true; }

    /// <summary>
    /// Exactly one argument means an instant volume change. Otherwise the second argument is the
    /// ramp time in milliseconds.
    /// </summary>
    public bool CmdSetSongVolume() { float volume = G.Clamp(G.ToInt(this.GetParam(0)) / 100f); float duration = (this.m_paramCount == 1) ? 0f : (G.ToInt(this.GetParam(1)) / 1000f); G.m_game.SetSongVolume(volume, duration); return true; }

    /// <summary>
    /// Locking also clears m_inventoryOpen and m_heldObj, as the inventory lock below does.
    /// </summary>
    public bool CmdLock() { G.m_game.m_locked = true; G.m_game.m_inventoryOpen = false; G.m_game.m_heldObj = null; return true; }

    public bool CmdUnlock() { G.m_game.m_locked = false; G.m_game.m_inventoryOpen = false; return true; }

    public bool CmdIsLocked() => G.m_game.IsLocked();

    public bool CmdShowCursor() { G.m_game.m_showCursor = true; return true; }

    public bool CmdHideCursor() { G.m_game.m_showCursor = false; return true; }

    /// <summary>
    /// Always false when IsMobile holds. Otherwise each argument is passed to Unity's Input.GetKey as a
    /// key name.
    /// </summary>
    public bool CmdIsKey() { if (G.IsMobile()) { return false; } for (int i = 0; i < this.m_paramCount; i++) { if (Input.GetKey(this.GetParam(i))) { return true; } } return false; }

    /// <summary>
    /// The menu opens in mode 3 when m_inGameMenu is set and in mode 2 otherwise.
    /// </summary>
    public bool CmdShowMenu() { G.m_game.m_heldObj = null; G.m_game.m_inventoryOpen = false; G.m_game.m_menu.Open(G.m_game.m_inGameMenu ? 3 : 2, hideAnimation: false, G.m_game.m_saveMenuLocked, dialogPause: false); return true; }

    /// <summary>
    /// True if at least one listed button changed.
    /// </summary>
    public bool CmdShowUserButton() { bool result = false; for (int i = 0; i < this.m_paramCount; i++) { if (G.SetUserButtonVisible(G.ToInt(this.GetParam(i)), show: true)) { result = true; } } return result; }

    public bool CmdHideUserButton() { bool result = false; for (int i = 0; i < this.m_paramCount; i++) { if (G.SetUserButtonVisible(G.ToInt(this.GetParam(i)), show: false)) { result = true; } } return result; }

    public bool CmdLockSaveMenu() { G.m_game.m_saveMenuLocked = true; return true; }

    public bool CmdUnlockSaveMenu() { G.m_game.m_saveMenuLocked = false; return true; }

    public bool CmdLockInventory() { G.m_game.m_inventoryLocked = true; G.m_game.m_inventoryOpen = false; G.m_game.m_heldObj = null; return true; }

    public bool CmdUnlockInventory() { G.m_game.m_inventoryLocked = false; G.m_game.m_inventoryOpen = false; return true; }

    public bool CmdShowInventoryIcon() { G.m_game.m_showInventoryIcon = true; return true; }

    public bool CmdHideInventoryIcon() { G.m_game.m_showInventoryIcon = false; return true; }

    public bool CmdShowInventory() { G.m_game.m_showInventory = true; return true; }

    public bool CmdHideInventory() { G.m_game.m_showInventory = false; return true; }

    /// <summary>
    /// The language comparison ignores case.
    /// </summary>
    public bool CmdAudioLanguage() { for (int i = 0; i < this.m_paramCount; i++) { if (this.GetParam(i).ToUpper() == G.m_game.GetAudioLanguage().ToUpper()) { return true; } } return false; }

    public bool CmdTextLanguage() { for (int i = 0; i < this.m_paramCount; i++) { if (this.GetParam(i).ToUpper() == G.m_game.GetTextLanguage().ToUpper()) { return true; } } return false; }

    public bool CmdIsEarlyAccess() => G.m_game.m_earlyAccess;

    public bool CmdHasSymbol() { for (int i = 0; i < this.m_paramCount; i++) { if (G.m_game.HasSymbol(this.GetParam(i))) { return true; } } return false; }

    public bool CmdIsAllowedDomain() => G.m_game.IsAllowedDomain;

    /// <summary>
    /// Global counterpart of the scene shader command: all arguments are names, and an empty result
    /// copies m_scriptShaders.
    /// </summary>
    public bool CmdSetShaders() { G.m_game.m_shaders.Clear(); for (int i = 0; i < this.m_paramCount; i++) { G.m_game.m_shaders.Add(G.m_game.GetShader(this.GetParam(i))); } if (G.m_game.m_shaders.Count() == 0) { G.m_game.m_shaders.Copy(G.m_game.m_scriptShaders); } return true; }

    public bool CmdClearGameValues() { G.m_game.ClearGameValues(); return true; }

    public bool CmdWriteGameValue() => G.m_game.WriteGameValue(this.GetParam(0), this.GetParam(1));

    /// <summary>
    /// Stores the game value read by ReadGameValue under argument 1 into the variable named by argument 0.
    /// A new variable is created only when IsValidVariableName accepts the name. Unlike set, a rejected name
    /// still returns true.
    /// </summary>
    public bool CmdReadGameValue() { string gameValue = G.m_game.ReadGameValue(this.GetParam(1)); string variableName = this.GetParam(0); Variable variable = G.m_game.GetVariable(variableName); if (variable == null) { if (G.IsValidVariableName(ref variableName)) { Variable newVariable = new Variable(); newVariable.m_name = variableName; newVariable.m_value = gameValue; G.m_game.m_variables.Add(variableName, newVariable); } } else { variable.m_value = gameValue; } return true; }

    /// <summary>
    /// Loading only proceeds when HasSave(0) passes.
    /// </summary>
    public bool CmdLoad() { if (!G.HasSave(0)) { return false; } return G.m_game.RequestLoad(0, false); }

    public bool CmdSave() { G.m_game.m_saveRequested = true; return true; }

    public bool CmdLoadChapter() => G.m_game.RequestLoad(G.ToInt(this.GetParam(0)), restart: true);

    public bool CmdQuit() { AgePlugin.Application_OpenExternalUrl(); return true; }

    public bool CmdOpenUrl() { G.OpenUrl(this.GetParam(0)); return true; }

    /// <summary>
    /// Any fourth argument other than "question" gives a default popup.
    /// </summary>
    public bool CmdPopup() { POPUP pOPUP = POPUP.DEFAULT; if (G.Compare(this.GetParam(3), "question") == 0) { pOPUP = POPUP.QUESTION; } G.ShowPopup(this.GetParam(0), this.GetParam(1), this.GetParam(2), null, pOPUP, false, false, true); return true; }

    public bool CmdIsWindows() => true;

    public bool CmdIsMac() => false;

    public bool CmdIsLinux() => false;

    public bool CmdIsIOS() => false;

    public bool CmdIsAndroid() => false;

    public bool CmdIsUWP() => false;

    public bool CmdIsWeb() => false;

    public bool CmdIsMobile() => G.IsMobile();

    /// <summary>
    /// Joins all arguments with newline characters before showing them.
    /// </summary>
    public bool CmdAlert() { string text = this.GetParam(0); for (int i = 1; i < this.m_paramCount; i++) { text += "\n"; text += this.GetParam(i); } G.Alert(text); return true; }

    public bool CmdLog() { G.m_game.Log(this.GetParam(0)); return true; }

    public bool CmdIsDebug() => G.m_game.m_debug;

    public bool CmdCallback() => AgePlugin.Callback(this.GetParam(0), this.GetParam(1));

    /// <summary>
    /// Needs m_analyticsEnabled. Arguments after the event name are read as name and value pairs, so with n
    /// arguments (n - 1) / 2 pairs are sent and an unpaired last argument is dropped. Example: 6
    /// arguments give 2 pairs, from indices 1 to 4. The mode chooses the enter, exit or custom
    /// call.
    /// </summary>
    public bool CmdAnalytics(int mode) { if (!G.m_game.m_analyticsEnabled) { return false; } int pairCount = (this.m_paramCount - 1) / 2; string[] names = new string[pairCount]; float[] values = new float[pairCount]; int i = 0; for (int paramIndex = 1; i < pairCount; i++) { names[i] = this.GetParam(paramIndex); values[i] = G.ToFloat(this.GetParam(paramIndex + 1)); paramIndex += 2; } switch (mode) { case 0: G.TrackEnterEvent(this.GetParam(0), names, values); break; case 1: G.TrackExitEvent(this.GetParam(0), names, values); break; case 2: G.TrackCustomEvent(this.GetParam(0), names, values); break; } return true; }

    public bool CmdSteamworksResetAchievements() { if (!G.m_game.m_steamEnabled) { return false; } SteamworksBehavior.Instance.ResetAchievements(); return true; }

    /// <summary>
    /// With m_steamEnabled set, the result is true if any listed achievement was locked.
    /// </summary>
    public bool CmdSteamworksLockAchievement() { if (!G.m_game.m_steamEnabled) { return false; } bool result = false; for (int i = 0; i < this.m_paramCount; i++) { if (SteamworksBehavior.Instance.LockAchievement(this.GetParam(i))) { result = true; } } return result; }

    public bool CmdSteamworksUnlockAchievement() { if (!G.m_game.m_steamEnabled) { return false; } bool result = false; for (int i = 0; i < this.m_paramCount; i++) { if (SteamworksBehavior.Instance.UnlockAchievement(this.GetParam(i))) { result = true; } } return result; }

    public bool CmdSteamworksHasAchievement() { if (!G.m_game.m_steamEnabled) { return false; } for (int i = 0; i < this.m_paramCount; i++) { if (SteamworksBehavior.Instance.HasAchievement(this.GetParam(i))) { return true; } } return false; }

    public bool CmdKongregateScore() => false;

    public bool CmdShowAds() { G.ShowAds(); return true; }
    /// <summary>
    /// Maps each command name to its handler. An unknown name returns true, so an unrecognized
    /// condition counts as satisfied.
    /// </summary>
    public bool Run() { switch (this.m_commandName) { case "set": return this.CmdSet(); case "var": return this.CmdVar(); case "add": return this.CmdAdd(); case "sub": return this.CmdSub(); case "mul": return this.CmdMul(); case "div": return this.CmdDiv(); case "mod": return this.CmdMod(); case "cat": return this.CmdCat(); case "random": return this.CmdRandom(); case "equal": return this.CmdEqual(); case "less": return this.CmdLess(); case "lessEqual": return this.CmdLessEqual(); case "greater": return this.CmdGreater(); case "greaterEqual": return this.CmdGreaterEqual(); case "success": return this.CmdSuccess(); case "destiny": return this.CmdDestiny(); case "isResolved": return this.CmdIsResolved(); case "isResolving": return this.CmdIsResolving(); case "isStep": return this.CmdIsStep(); case "delay": return this.CmdDelay(); case "selectEx": return this.CmdSelectEx(); case "task": return this.CmdTask(); case "fade": return this.CmdFade(); case "shake": return this.CmdShake(); case "setActiveField": return this.CmdSetActiveField(); case "trackingShot": return this.CmdTrackingShot(); case "post": return this.CmdPost(); case "isSubObj": return this.CmdIsSubObj(); case "hover": return this.CmdHover(); case "stop": return this.CmdStop(); case "walk": return this.CmdWalk(); case "chase": return this.CmdChase(); case "push": return this.CmdPush(); case "move": return this.CmdMove(); case "moveInCells": return this.CmdMoveInCells(); case "moveInPixels": return this.CmdMoveInPixels(); case "positionInCells": return this.CmdPositionInCells(); case "positionInPixels": return this.CmdPositionInPixels(); case "isCell": return this.CmdIsCell(); case "isCurCellFlag": return this.CmdIsCurCellFlag(); case "isSameCell": return this.CmdIsSameCell(); case "anim": return this.CmdAnim(withLock: false); case "animWithLock": return this.CmdAnim(withLock: true); case "isAnim": return this.CmdIsAnim(); case "isFrame": return this.CmdIsFrame(); case "lookAt": return this.CmdLookAt(); case "left": return this.CmdLeft(); case "right": return this.CmdRight(); case "front": return this.CmdFront(); case "back": return this.CmdBack(); case "isLookingAt": return this.CmdIsLookingAt(); case "isDir": return this.CmdIsDir(); case "startPath": return this.CmdStartPath(); case "stopPath": return this.CmdStopPath(); case "pausePath": return this.CmdPausePath(); case "resumePath": return this.CmdResumePath(); case "continuePath": return this.CmdContinuePath(); case "startGoal": return this.CmdStartGoal(); case "stopGoal": return this.CmdStopGoal(); case "isGoal": return this.CmdIsGoal(); case "toState": return this.CmdToState(); case "firstState": return this.CmdFirstState(); case "lastState": return this.CmdLastState(); case "nextState": return this.CmdNextState(); case "prevState": return this.CmdPrevState(); case "isState": return this.CmdIsState(); case "isScene": return this.CmdIsScene(); case "isOldScene": return this.CmdIsOldScene(); case "jump": return this.CmdJump(); case "jumpBack": return this.CmdJumpBack(); case "showBackground": return this.CmdShowBackground(); case "hideBackground": return this.CmdHideBackground(); case "showSceneMask": return this.CmdShowSceneMask(); case "hideSceneMask": return this.CmdHideSceneMask(); case "setSceneMaskOpacity": return this.CmdSetSceneMaskOpacity(); case "setSceneShaders": return this.CmdSetSceneShaders(); case "setDoorTitle": return this.CmdSetDoorTitle(); case "showLabel": return this.CmdShowLabel(); case "hideLabel": return this.CmdHideLabel(); case "setLabelTitle": return this.CmdSetLabelTitle(); case "setLabelText": return this.CmdSetLabelText(); case "replaceLabelText": return this.CmdReplaceLabelText(); case "resetObjects": return this.CmdResetObjects(); case "revive": return this.CmdRevive(); case "reviveNow": return this.CmdReviveNow(); case "kill": return this.CmdKill(); case "killNow": return this.CmdKillNow(); case "setColor": return this.CmdSetColor(); case "setTitle": return this.CmdSetTitle(); case "setIcon": return this.CmdSetIcon(); case "show": return this.CmdShow(); case "hide": return this.CmdHide(); case "isVisible": return this.CmdIsVisible(); case "setDefaultAnims": return this.CmdSetDefaultAnims(); case "setDefaultStop": return this.CmdSetDefaultStop(); case "setDefaultWalk": return this.CmdSetDefaultWalk(); case "setDefaultTalk": return this.CmdSetDefaultTalk(); case "setFlag": return this.CmdSetFlag(); case "hasFlag": return this.CmdHasFlag(); case "setHeight": return this.CmdSetHeight(); case "setSheet": return this.CmdSetSheet(); case "setPath": return this.CmdSetPath(); case "said": return this.CmdSaid(); case "hasChoice": return this.CmdHasChoice(); case "showChoice": return this.CmdShowChoice(); case "hideChoice": return this.CmdHideChoice(); case "talk": return this.CmdTalk(); case "shutup": return this.CmdShutup(); case "isSubChoice": return this.CmdIsSubChoice(); case "isTalking": return this.CmdIsTalking(); case "control": return this.CmdControl(); case "switch": return this.CmdSwitch(); case "setPlayerList": return this.CmdSetPlayerList(); case "isPlayer": return this.CmdIsPlayer(); case "setPlayerScene": return this.CmdSetPlayerScene(); case "transfer": return this.CmdTransfer(); case "take": return this.CmdTake(true); case "silentTake": return this.CmdTake(false); case "replace": return this.CmdReplace(true); case "silentReplace": return this.CmdReplace(false); case "dump": return this.CmdDump(); case "has": return this.CmdHas(); case "enableScrolling": return this.CmdEnableScrolling(); case "disableScrolling": return this.CmdDisableScrolling(); case "playSound": return this.CmdPlaySound(); case "stopSound": return this.CmdStopSound(); case "hasSound": return this.CmdHasSound(); case "playSong": return this.CmdPlaySong(); case "crossfadeSong": return this.CmdCrossfadeSong(); case "crossfadeLastSong": return this.CmdCrossfadeLastSong(); case "stopSong": return this.CmdStopSong(); case "setSongVolume": return this.CmdSetSongVolume(); case "lock": return this.CmdLock(); case "unlock": return this.CmdUnlock(); case "isLocked": return this.CmdIsLocked(); case "showCursor": return this.CmdShowCursor(); case "hideCursor": return this.CmdHideCursor(); case "isKey": return this.CmdIsKey(); case "showMenu": return this.CmdShowMenu(); case "showUserButton": return this.CmdShowUserButton(); case "hideUserButton": return this.CmdHideUserButton(); case "lockSaveMenu": return this.CmdLockSaveMenu(); case "unlockSaveMenu": return this.CmdUnlockSaveMenu(); case "lockInventory": return this.CmdLockInventory(); case "unlockInventory": return this.CmdUnlockInventory(); case "showInventoryIcon": return this.CmdShowInventoryIcon(); case "hideInventoryIcon": return this.CmdHideInventoryIcon(); case "showInventory": return this.CmdShowInventory(); case "hideInventory": return this.CmdHideInventory(); case "audioLanguage": return this.CmdAudioLanguage(); case "textLanguage": return this.CmdTextLanguage(); case "isEarlyAccess": return this.CmdIsEarlyAccess(); case "hasSymbol": return this.CmdHasSymbol(); case "isAllowedDomain": return this.CmdIsAllowedDomain(); case "setShaders": return this.CmdSetShaders(); case "clearGameValues": return this.CmdClearGameValues(); case "writeGameValue": return this.CmdWriteGameValue(); case "readGameValue": return this.CmdReadGameValue(); case "load": return this.CmdLoad(); case "save": return this.CmdSave(); case "loadChapter": return this.CmdLoadChapter(); case "quit": return this.CmdQuit(); case "openUrl": return this.CmdOpenUrl(); case "popup": return this.CmdPopup(); case "isWindows": return this.CmdIsWindows(); case "isMac": return this.CmdIsMac(); case "isLinux": return this.CmdIsLinux(); case "isIOS": return this.CmdIsIOS(); case "isAndroid": return this.CmdIsAndroid(); case "isUWP": return this.CmdIsUWP(); case "isWeb": return this.CmdIsWeb(); case "isMobile": return this.CmdIsMobile(); case "alert": return this.CmdAlert(); case "log": return this.CmdLog(); case "isDebug": return this.CmdIsDebug(); case "callback": return this.CmdCallback(); case "analyticsEnter": return this.CmdAnalytics(0); case "analyticsExit": return this.CmdAnalytics(1); case "analyticsCustom": return this.CmdAnalytics(2); case "steamworksResetAchievements": return this.CmdSteamworksResetAchievements(); case "steamworksLockAchievement": return this.CmdSteamworksLockAchievement(); case "steamworksUnlockAchievement": return this.CmdSteamworksUnlockAchievement(); case "steamworksHasAchievement": return this.CmdSteamworksHasAchievement(); case "kongregateScore": return this.CmdKongregateScore(); case "showAds": return this.CmdShowAds(); default: return true; } }

    public string GetParam(int index)
    {
        // Out-of-range indexes yield "" instead of throwing. Handlers rely on this to treat
        // missing arguments as empty.
        if (index < 0 || index >= this.m_paramCount)
        {
            return "";
        }
        string arg = this.m_params[index];
        // Every argument passes through ReplaceVariables before use. The stored m_params entry is copied into a
        // local so the array itself is not rewritten.
        return G.m_game.ReplaceVariables(ref arg);
    }

    public Scene GetScene(int index)
    {
        string text = this.GetParam(index);
        // An empty argument means the current scene.
        return (text.Length != 0) ? G.m_game.FindScene(text) : G.m_game.GetScene();
    }

    public SceneObj GetSceneObj(int index)
    {
        Scene scene = null;
        SceneObj result = null;
        return this.FindSceneObj(this.GetParam(index), ref scene, ref result) ? result : null;
    }

    public bool FindSceneObj(string uid, ref Scene scene, ref SceneObj sceneObj)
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

    public bool CmdSet()
    {
        // All arguments from index 1 onward are concatenated without separators. Example: "a",
        // "b", "c" give "abc".
        string text = this.GetParam(1);
        for (int i = 2; i < this.m_paramCount; i++)
        {
            text += this.GetParam(i);
        }

        string cVarName = this.GetParam(0);
        Variable variable = G.m_game.GetVariable(cVarName);
        if (variable == null)
        {
            // A new variable is created only when IsValidVariableName accepts the name. IsValidVariableName may also rewrite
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

    public bool CmdVar()
    {
        string cVarName = this.GetParam(0);
        Variable variable = G.m_game.GetVariable(cVarName);
        if (variable == null)
        {
            // A variable that does not exist matches only an empty candidate value.
            for (int i = 1; i < this.m_paramCount; i++)
            {
                if (this.GetParam(i).Length == 0)
                {
                    return true;
                }
            }

            return false;
        }

        for (int i = 1; i < this.m_paramCount; i++)
        {
            if (this.GetParam(i) == variable.m_value)
            {
                return true;
            }
        }

        return false;
    }

    public bool CmdAdd()
    {
        string cVarName = this.GetParam(0);
        Variable variable = G.m_game.GetVariable(cVarName);
        if (variable == null)
        {
            // A new variable takes the raw argument text, unparsed. An existing one is parsed with
            // ToInt, added to, and stored back as text.
            if (G.IsValidVariableName(ref cVarName))
            {
                variable = new Variable();
                variable.m_name = cVarName;
                variable.m_value = this.GetParam(1);
                G.m_game.m_variables.Add(cVarName, variable);
            }
            else
            {
                return false;
            }
        }
        else
        {
            variable.m_value = (G.ToInt(variable.m_value) + G.ToInt(this.GetParam(1))).ToString();
        }

        return true;
    }

    public bool CmdSub()
    {
        string cVarName = this.GetParam(0);
        Variable variable = G.m_game.GetVariable(cVarName);
        if (variable == null)
        {
            // A missing variable counts as 0, so it takes the negated operand.
            if (G.IsValidVariableName(ref cVarName))
            {
                variable = new Variable();
                variable.m_name = cVarName;
                variable.m_value = (-G.ToInt(this.GetParam(1))).ToString();
                G.m_game.m_variables.Add(cVarName, variable);
            }
            else
            {
                return false;
            }
        }
        else
        {
            variable.m_value = (G.ToInt(variable.m_value) - G.ToInt(this.GetParam(1))).ToString();
        }

        return true;
    }

    public bool CmdMul()
    {
        string cVarName = this.GetParam(0);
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
            variable.m_value = (G.ToInt(variable.m_value) * G.ToInt(this.GetParam(1))).ToString();
        }

        return true;
    }

    public bool CmdDiv()
    {
        string cVarName = this.GetParam(0);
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
            int divisor = G.ToInt(this.GetParam(1));
            // Division by zero stores "0". Otherwise C# integer division truncates toward zero: 7
            // / 2 gives "3" and -7 / 2 gives "-3".
            variable.m_value = ((divisor == 0) ? "0" : (G.ToInt(variable.m_value) / divisor).ToString());
        }

        return true;
    }

    public bool CmdMod()
    {
        string cVarName = this.GetParam(0);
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
            int divisor = G.ToInt(this.GetParam(1));
            // Modulo by zero stores "0". Otherwise the C# remainder keeps the sign of the
            // dividend: -7 % 3 gives "-1".
            variable.m_value = ((divisor == 0) ? "0" : (G.ToInt(variable.m_value) % divisor).ToString());
        }

        return true;
    }

    public bool CmdCat()
    {
        string cVarName = this.GetParam(0);
        Variable variable = G.m_game.GetVariable(cVarName);
        if (variable == null)
        {
            if (G.IsValidVariableName(ref cVarName))
            {
                variable = new Variable();
                variable.m_name = cVarName;
                variable.m_value = this.GetParam(1);
                G.m_game.m_variables.Add(cVarName, variable);
            }
            else
            {
                return false;
            }
        }
        else
        {
            variable.m_value += this.GetParam(1);
        }

        return true;
    }

    public bool CmdRandom()
    {
        // The value is drawn through Random with bounds taken from arguments 1 and 2, before the
        // variable is looked up.
        string text = G.Random(G.ToInt(this.GetParam(1)), G.ToInt(this.GetParam(2))).ToString();
        string cVarName = this.GetParam(0);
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

    public bool CmdEqual()
    {
        string text = this.GetParam(0);
        // True when argument 0 equals any later argument as plain text. With only one argument the
        // result is false.
        for (int i = 1; i < this.m_paramCount; i++)
        {
            if (this.GetParam(i) == text)
            {
                return true;
            }
        }

        return false;
    }

    public bool CmdLess()
    {
        int value = G.ToInt(this.GetParam(0));
        // Each comparison is true if argument 0 stands in that relation to any one of the rest.
        // Example: less 5 3 9 is true because 5 < 9.
        for (int i = 1; i < this.m_paramCount; i++)
        {
            if (value < G.ToInt(this.GetParam(i)))
            {
                return true;
            }
        }

        return false;
    }

    public bool CmdLessEqual()
    {
        int value = G.ToInt(this.GetParam(0));
        for (int i = 1; i < this.m_paramCount; i++)
        {
            if (value <= G.ToInt(this.GetParam(i)))
            {
                return true;
            }
        }

        return false;
    }

    public bool CmdGreater()
    {
        int value = G.ToInt(this.GetParam(0));
        for (int i = 1; i < this.m_paramCount; i++)
        {
            if (value > G.ToInt(this.GetParam(i)))
            {
                return true;
            }
        }

        return false;
    }

    public bool CmdGreaterEqual()
    {
        int value = G.ToInt(this.GetParam(0));
        for (int i = 1; i < this.m_paramCount; i++)
        {
            if (value >= G.ToInt(this.GetParam(i)))
            {
                return true;
            }
        }

        return false;
    }

    public bool CmdSuccess() => G.m_game.m_scenario.Succeed(G.ToInt(this.GetParam(0)));

    /// <summary>
    /// Only a DESTINY box that has started can be resolved. Otherwise the ids of unfinished
    /// prerequisites (m_success false) are logged as a comma list and the command fails.
    /// </summary>
    public bool CmdDestiny()
    {
        Box box = G.m_game.m_scenario.GetBox(G.ToInt(this.GetParam(0)));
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
        // The outcome is the box given by argument 1, or a random entry of m_children when it is absent
        // or unknown.
        Box outcome = (this.m_paramCount <= 1) ? null : G.m_game.m_scenario.GetBox(G.ToInt(this.GetParam(1)));
        if (outcome == null)
        {
            outcome = box.m_children[G.Random(box.m_children.Length)];
        }

        // Succeed runs before m_children is cut down to the single chosen box, so the box keeps only that
        // one branch afterwards.
        box.Succeed();
        box.m_children = new Box[1];
        box.m_children[0] = outcome;
        return true;
    }

    public bool CmdIsResolved()
    {
        for (int i = 0; i < this.m_paramCount; i++)
        {
            if (G.m_game.m_scenario.IsSucceeded(G.ToInt(this.GetParam(i))))
            {
                return true;
            }
        }

        return false;
    }

    public bool CmdIsResolving()
    {
        for (int i = 0; i < this.m_paramCount; i++)
        {
            if (G.m_game.m_scenario.IsActive(G.ToInt(this.GetParam(i))))
            {
                return true;
            }
        }

        return false;
    }

    public bool CmdIsStep()
    {
        for (int i = 0; i < this.m_paramCount; i++)
        {
            if (G.m_game.m_scenario.IsInStep(this.GetParam(i)))
            {
                return true;
            }
        }

        return false;
    }

    public bool CmdDelay()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        // With only the target argument, the delay is 0 ms.
        int delayMs = (this.m_paramCount == 1) ? 0 : G.ToInt(this.GetParam(1));
        scene.m_gotoGoals.Add(new Delay(Delay.EVENT, delayMs / 1000f, this.GetParam(0)));
        return true;
    }

    public bool CmdSelectEx()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        Player player = G.m_game.FindPlayer(this.GetParam(0));
        if (player == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.GetParam(1));
        // Fails when the target is the player's own scene object.
        if (sceneObj == null || sceneObj == player.m_sceneObj)
        {
            return false;
        }

        SubObj subObj = sceneObj.m_obj.FindSubObj(this.GetParam(2));
        // If GetSceneCellFromObj finds no cell to approach, the player stops and the selection happens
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

    public bool CmdTask()
    {
        Player player = G.m_game.GetPlayer();
        if (player == null)
        {
            return false;
        }

        string method = this.GetParam(0);
        string param = this.GetParam(1);
        player.CheckTask(method, param);
        return true;
    }

    public bool CmdFade()
    {
        G.m_game.m_fadeSwitchScene = false;
        G.m_game.m_fadeScene = this.GetParam(0);
        // The default total is 2 s, split evenly into two halves. Example: 3000 ms gives 1.5 s for
        // each phase.
        G.m_game.m_fadeDuration = ((this.m_paramCount == 1) ? 2f : (G.ToInt(this.GetParam(1)) / 1000f));
        G.m_game.m_fadeBlackDuration = G.m_game.m_fadeDuration / 2f;
        G.m_game.m_fadeHalfDuration = G.m_game.m_fadeDuration / 2f;
        G.m_game.m_fadeTime = 0f;
        G.m_game.m_fade = 1;
        return true;
    }

    public bool CmdShake()
    {
        G.m_game.m_shakeAxis = this.GetParam(0);
        // Defaults: strength 1, duration 1 s, 1000 and 0 for the last two settings. The elapsed
        // time m_shakeTime is reset.
        G.m_game.m_shake = ((this.m_paramCount <= 1) ? 1 : G.ToInt(this.GetParam(1)));
        G.m_game.m_shakeDuration = ((this.m_paramCount <= 2) ? 1f : (G.ToInt(this.GetParam(2)) / 1000f));
        G.m_game.m_shakeScale = ((this.m_paramCount <= 3) ? 1000f : G.ToInt(this.GetParam(3)));
        G.m_game.m_shakeDamping = ((this.m_paramCount <= 4) ? 0f : G.ToInt(this.GetParam(4)));
        G.m_game.m_shakeTime = 0f;
        return true;
    }

    public bool CmdSetActiveField()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        scene.m_playerSpawnIndex = ((this.m_paramCount > 0) ? G.ToInt(this.GetParam(0)) : (-1));
        // Argument 1 is stored as an absolute value and defaults to 16. A missing argument 0
        // stores -1.
        scene.m_playerSpawnOffset = ((this.m_paramCount > 1) ? System.Math.Abs(G.ToInt(this.GetParam(1))) : 16);
        return true;
    }

    public bool CmdTrackingShot()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.GetParam(0));
        if (sceneObj == null)
        {
            return false;
        }

        // The zoom is given as a percentage: 250 means 2.5. Values outside 1 to 4, or a missing
        // argument, keep the scene's current zoom m_zoom.
        float targetZoom = (this.m_paramCount >= 4) ? (G.ToInt(this.GetParam(3)) / 100f) : 0f;
        if (targetZoom < 1f || targetZoom > 4f)
        {
            targetZoom = scene.m_zoom;
        }

        scene.m_gotoStart = true;
        scene.m_gotoScrollFrom = scene.NScrollXToScrollX();
        scene.m_gotoScrollTo = scene.XtoScrollX(sceneObj.GetX(), useField: false);
        scene.m_gotoZoomFrom = scene.m_zoom;
        scene.m_gotoZoomTo = targetZoom;
        scene.m_gotoNextScene = this.GetParam(1);
        scene.m_gotoZoomLoop = ((this.m_paramCount >= 3) ? (G.ToInt(this.GetParam(2)) / 1000f) : 0f);
        scene.m_gotoCounter = 0f;
        scene.m_gotoZoomObj = sceneObj;
        scene.StartGoto();
        return true;
    }

    public bool CmdPost()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.GetParam(0));
        // Only objects with m_visible equal to 1 can be posted.
        if (sceneObj == null || sceneObj.m_visible != 1)
        {
            return false;
        }

        SceneCell sceneCell = sceneObj.GetSceneCellByName(this.GetParam(2));
        bool namedAnimFound = false;
        bool useNamedAnim = false;
        Anim anim = null;
        if (this.m_paramCount >= 4)
        {
            anim = sceneObj.m_obj.FindAnim(this.GetParam(3));
            if (anim != null)
            {
                namedAnimFound = true;
            }
        }

        if (anim == null)
        {
            anim = sceneObj.GetAnim();
        }
        else
        {
            useNamedAnim = true;
        }

        int dir = (this.m_paramCount < 5) ? (-1) : G.ToDir(this.GetParam(4));
        string cFrame = this.GetParam(5);
        int actionFrame = -2;
        if (anim != null && cFrame.Length > 0)
        {
            actionFrame = G.ToInt(cFrame);
            // A frame below 0 or above anim.m_frameCount is clamped to m_frameCount. When no frame is given, the
            // value stays -2.
            if (actionFrame < 0 || actionFrame > anim.m_frameCount)
            {
                actionFrame = anim.m_frameCount;
            }
        }

        if (sceneCell == null && anim == null)
        {
            return false;
        }

        Message message = new Message();
        message.m_type = 8;
        message.m_sceneObj = sceneObj;
        message.m_post = this.GetParam(1);
        message.m_anim = anim;
        message.m_dir = dir;
        message.m_actionFrame = actionFrame;
        // With no target cell, the animation, direction and message apply immediately through
        // m_message. When walking, a fallback animation is discarded so it cannot override the arrival
        // pose.
        if (sceneCell == null)
        {
            message.m_state = 2;
            if (useNamedAnim)
            {
                sceneObj.UseAnim(anim);
            }

            if (dir != -1)
            {
                sceneObj.SetDir(dir);
            }

            sceneObj.m_message = message;
        }
        else
        {
            message.m_state = 1;
            if (!namedAnimFound)
            {
                message.m_anim = null;
                message.m_dir = -1;
                message.m_actionFrame = -2;
            }

            sceneObj.Touch(sceneCell.GetX(), sceneCell.GetY(), message, false);
        }

        return true;
    }

    public bool CmdIsSubObj()
    {
        if (G.m_game.m_actionSubObj == null)
        {
            return false;
        }

        for (int i = 0; i < this.m_paramCount; i++)
        {
            if (G.Compare(this.GetParam(i), G.m_game.m_actionSubObj.m_name) == 0)
            {
                return true;
            }
        }

        return false;
    }

    public bool CmdHover()
    {
        if (this.m_paramCount != 1)
        {
            return false;
        }

        string hoveredObjUid = "";
        Scene scene = G.m_game.GetScene();
        if (scene != null)
        {
            SceneObj sceneObj = scene.HitTestSceneObj(G.m_game.m_inputManager.m_x, G.m_game.m_inputManager.m_y, true);
            if (sceneObj != null)
            {
                hoveredObjUid = sceneObj.m_obj.m_uid;
            }
        }

        string cVarName = this.GetParam(0);
        Variable variable = G.m_game.GetVariable(cVarName);
        if (variable == null)
        {
            if (G.IsValidVariableName(ref cVarName))
            {
                variable = new Variable();
                variable.m_name = cVarName;
                variable.m_value = hoveredObjUid;
                G.m_game.m_variables.Add(cVarName, variable);
            }
        }
        else
        {
            variable.m_value = hoveredObjUid;
        }

        return true;
    }

    public bool CmdStop()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        for (int i = 0; i < this.m_paramCount; i++)
        {
            SceneObj sceneObj = scene.GetSceneObj(this.GetParam(i));
            if (sceneObj != null)
            {
                sceneObj.ResetWalking(keepCurAnim: false);
            }
        }

        return true;
    }

    public bool CmdWalk()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.GetParam(0));
        if (sceneObj == null)
        {
            return false;
        }

        SceneCell sceneCell = sceneObj.GetSceneCellByName(this.GetParam(1));
        if (sceneCell == null)
        {
            return false;
        }

        // Argument 3 is either a scene object to face or, when no object has that name, a number
        // parsed by ToDir.
        string text = this.GetParam(3);
        int dir = -1;
        SceneObj faceObj = scene.GetSceneObj(text);
        if (faceObj == null)
        {
            dir = G.ToDir(text);
        }

        Message message = null;
        Goal goal = scene.GetGoal(this.GetParam(2));
        Dialog dialog = G.m_game.GetDialog(this.GetParam(4));
        // A message is attached only when there is something to trigger on arrival: a running
        // goal, a dialog, a face target or a number. Otherwise the walk goes ahead with a null
        // message.
        if ((goal != null && goal.m_selectedStateIndex != -1) || dialog != null || faceObj != null || dir != -1)
        {
            message = new Message();
            message.m_type = 9;
            message.m_sceneObj = faceObj;
            message.m_dir = dir;
            if (goal != null && goal.m_selectedStateIndex != -1)
            {
                message.m_goal = goal;
                message.m_goalStateIndex = goal.m_selectedStateIndex;
            }

            if (dialog != null)
            {
                message.m_dialog = dialog.m_uid;
                message.m_sentenceId = G.ToInt(this.GetParam(5));
            }

            message.m_state = 1;
        }

        sceneObj.Touch(sceneCell.GetX(), sceneCell.GetY(), message, false);
        return true;
    }

    public bool CmdChase()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.GetParam(0));
        SceneObj target = scene.GetSceneObj(this.GetParam(1));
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
        sceneObj.m_chaseCol = G.ToInt(this.GetParam(2));
        sceneObj.m_chaseRow = G.ToInt(this.GetParam(3));
        return true;
    }

    public bool CmdPush()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.GetParam(0));
        if (sceneObj == null)
        {
            return false;
        }

        // The offsets are in cells of 16000 units each, added to the value SnapToCellCenter returns for the
        // current position.
        sceneObj.m_posX = G.SnapToCellCenter(sceneObj.m_posX) + G.ToInt(this.GetParam(1)) * 16000;
        sceneObj.m_posY = G.SnapToCellCenter(sceneObj.m_posY) + G.ToInt(this.GetParam(2)) * 16000;
        sceneObj.SceneObj_CheckFlagAndSpeed();
        return true;
    }

    public bool CmdMove()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.GetParam(0));
        if (sceneObj == null)
        {
            return false;
        }

        SceneCell sceneCell = sceneObj.GetSceneCellByName(this.GetParam(1));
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

    public bool CmdMoveInCells()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.GetParam(0));
        if (sceneObj == null)
        {
            return false;
        }

        // Placement is at the centre of the cell: 16000 units per cell plus half a cell. Example:
        // cell 3 gives 56000.
        sceneObj.m_posX = G.ToInt(this.GetParam(1)) * 16000 + 8000;
        sceneObj.m_posY = G.ToInt(this.GetParam(2)) * 16000 + 8000;
        sceneObj.SceneObj_CheckFlagAndSpeed();
        G.m_game.m_inputManager.UpdatePointerPath();
        return true;
    }

    public bool CmdMoveInPixels()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.GetParam(0));
        if (sceneObj == null)
        {
            return false;
        }

        sceneObj.m_posX = G.ToInt(this.GetParam(1)) * 1000;
        sceneObj.m_posY = G.ToInt(this.GetParam(2)) * 1000;
        sceneObj.SceneObj_CheckFlagAndSpeed();
        G.m_game.m_inputManager.UpdatePointerPath();
        return true;
    }

    public bool CmdPositionInCells()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.GetParam(0));
        if (sceneObj == null)
        {
            return false;
        }

        // Writes the cell X and Y into the variables named by arguments 1 and 2. A name that IsValidVariableName
        // rejects is skipped silently.
        for (int i = 0; i < 2; i++)
        {
            string text = (i == 0) ? sceneObj.GetTileX().ToString() : sceneObj.GetTileY().ToString();
            string cVarName = this.GetParam(i + 1);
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

    public bool CmdPositionInPixels()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.GetParam(0));
        if (sceneObj == null)
        {
            return false;
        }

        for (int i = 0; i < 2; i++)
        {
            string text = (i == 0) ? sceneObj.GetX().ToString() : sceneObj.GetY().ToString();
            string cVarName = this.GetParam(i + 1);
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

    public bool CmdIsCell()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.GetParam(0));
        if (sceneObj == null || sceneObj.m_visible != 1)
        {
            return false;
        }

        for (int i = 1; i < this.m_paramCount; i++)
        {
            SceneCell sceneCell = sceneObj.GetSceneCellByName(this.GetParam(i));
            // True when the object stands on any listed cell, comparing its cell column and row
            // with m_col and m_row.
            if (sceneCell != null && sceneObj.GetTileX() == sceneCell.m_col && sceneObj.GetTileY() == sceneCell.m_row)
            {
                return true;
            }
        }

        return false;
    }

    public bool CmdIsCurCellFlag()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.GetParam(0));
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

        for (int i = 1; i < this.m_paramCount; i++)
        {
            if (sceneCell.m_flag == this.GetParam(i))
            {
                return true;
            }
        }

        return false;
    }

    public bool CmdIsSameCell()
    {
        int maxCellDistance = G.ToInt(this.GetParam(2));
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.GetParam(0));
        if (sceneObj == null || sceneObj.m_visible != 1)
        {
            return false;
        }

        SceneObj otherObj = scene.GetSceneObj(this.GetParam(1));
        if (otherObj == null || otherObj.m_visible != 1)
        {
            return false;
        }

        // Both objects must be within maxCellDistance cells on each axis, so the area tested is a square.
        // Example: with maxCellDistance 1, cells (2,2) and (3,3) count as the same cell.
        if (System.Math.Abs(sceneObj.GetTileX() - otherObj.GetTileX()) > maxCellDistance)
        {
            return false;
        }

        if (System.Math.Abs(sceneObj.GetTileY() - otherObj.GetTileY()) > maxCellDistance)
        {
            return false;
        }

        return true;
    }

    public bool CmdAnim(bool withLock)
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.GetParam(0));
        // Objects with a pending message (m_message) refuse new animations and facing changes.
        if (sceneObj == null || sceneObj.m_message != null)
        {
            return false;
        }

        Anim anim = sceneObj.m_obj.FindAnim(this.GetParam(1));
        if (anim != null)
        {
            sceneObj.UseAnim(anim);
            if (this.m_paramCount >= 4)
            {
                // The lock m_animLock is set only when a goal or dialog argument is given for the
                // animation to report back to.
                if (withLock)
                {
                    G.m_game.m_animLock = true;
                }

                sceneObj.m_animGoal = scene.GetGoal(this.GetParam(3));
            }

            if (this.m_paramCount >= 5)
            {
                if (withLock)
                {
                    G.m_game.m_animLock = true;
                }

                sceneObj.m_animDialog = this.GetParam(4);
                if (this.m_paramCount >= 6)
                {
                    sceneObj.m_animSentence = G.ToInt(this.GetParam(5));
                }
            }
        }

        string dirParam = this.GetParam(2);
        if (dirParam.Length > 0)
        {
            // The direction argument applies even when the animation name is unknown.
            sceneObj.SetDir(G.ToDir(dirParam));
        }

        return true;
    }

    public bool CmdIsAnim()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.GetParam(0));
        if (sceneObj == null)
        {
            return false;
        }

        Anim anim = sceneObj.GetAnim();
        if (anim == null)
        {
            return false;
        }

        for (int i = 1; i < this.m_paramCount; i++)
        {
            if (G.Compare(anim.m_name, this.GetParam(i)) == 0)
            {
                return true;
            }
        }

        return false;
    }

    public bool CmdIsFrame()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.GetParam(0));
        if (sceneObj == null)
        {
            return false;
        }

        Frame frame = sceneObj.GetFrame();
        if (frame == null)
        {
            return false;
        }

        for (int i = 1; i < this.m_paramCount; i++)
        {
            if (frame.m_index == G.ToInt(this.GetParam(i)))
            {
                return true;
            }
        }

        return false;
    }

    public bool CmdLookAt()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.GetParam(0));
        if (sceneObj == null || sceneObj.m_message != null)
        {
            return false;
        }

        SceneObj targetObj = scene.GetSceneObj(this.GetParam(1));
        if (targetObj == null)
        {
            return false;
        }

        sceneObj.SetDir(targetObj);
        return true;
    }

    public bool CmdLeft()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.GetParam(0));
        if (sceneObj == null || sceneObj.m_message != null)
        {
            return false;
        }

        sceneObj.SetDir(AnimDir.LEFT);
        return true;
    }

    public bool CmdRight()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.GetParam(0));
        if (sceneObj == null || sceneObj.m_message != null)
        {
            return false;
        }

        sceneObj.SetDir(AnimDir.RIGHT);
        return true;
    }

    public bool CmdFront()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.GetParam(0));
        if (sceneObj == null || sceneObj.m_message != null)
        {
            return false;
        }

        sceneObj.SetDir(AnimDir.FRONT);
        return true;
    }

    public bool CmdBack()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.GetParam(0));
        if (sceneObj == null || sceneObj.m_message != null)
        {
            return false;
        }

        sceneObj.SetDir(AnimDir.BACK);
        return true;
    }

    public bool CmdIsLookingAt()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.GetParam(0));
        if (sceneObj == null)
        {
            return false;
        }

        SceneObj tgSceObj = scene.GetSceneObj(this.GetParam(1));
        if (tgSceObj == null)
        {
            return false;
        }

        int dir = -1;
        if (this.m_paramCount >= 3)
        {
            string text = this.GetParam(2);
            if (G.Compare(text, "LEFT") == 0)
            {
                dir = AnimDir.LEFT;
            }
            else if (G.Compare(text, "RIGHT") == 0)
            {
                dir = AnimDir.RIGHT;
            }
        }

        return sceneObj.IsSeeing(tgSceObj, dir);
    }

    public bool CmdIsDir()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.GetParam(0));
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
        for (int i = 1; i < this.m_paramCount; i++)
        {
            if (G.Compare(text, this.GetParam(i)) == 0)
            {
                return true;
            }
        }

        return false;
    }

    public bool CmdStartPath()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.GetParam(0));
        if (sceneObj == null || sceneObj.m_spotPaths == null || sceneObj.m_spotPaths[sceneObj.m_pathIndex] == null)
        {
            return false;
        }

        // Without a start argument, -1 goes to Start. The object snaps to the path's current spot,
        // scaled by 1000, and is marked running.
        int loopCount = (this.m_paramCount < 2) ? (-1) : G.ToInt(this.GetParam(1));
        SpotPath spotPath = sceneObj.m_spotPaths[sceneObj.m_pathIndex];
        spotPath.Start(loopCount);
        sceneObj.m_posX = spotPath.m_spots[spotPath.m_index].column * 1000;
        sceneObj.m_posY = spotPath.m_spots[spotPath.m_index].row * 1000;
        sceneObj.m_pathStarted = true;
        return true;
    }

    public bool CmdStopPath()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.GetParam(0));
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

    public bool CmdPausePath()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.GetParam(0));
        if (sceneObj == null || sceneObj.m_spotPaths == null || sceneObj.m_spotPaths[sceneObj.m_pathIndex] == null)
        {
            return false;
        }

        sceneObj.m_spotPaths[sceneObj.m_pathIndex].Pause();
        return true;
    }

    public bool CmdResumePath()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.GetParam(0));
        if (sceneObj == null || sceneObj.m_spotPaths == null || sceneObj.m_spotPaths[sceneObj.m_pathIndex] == null)
        {
            return false;
        }

        sceneObj.m_spotPaths[sceneObj.m_pathIndex].Resume();
        return true;
    }

    public bool CmdContinuePath()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        SceneObj sceneObj = scene.GetSceneObj(this.GetParam(0));
        if (sceneObj == null || sceneObj.m_spotPaths == null || sceneObj.m_spotPaths[sceneObj.m_pathIndex] == null)
        {
            return false;
        }

        sceneObj.m_spotPaths[sceneObj.m_pathIndex].Continue();
        return true;
    }

    public bool CmdStartGoal()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        Goal goal = scene.GetGoal(this.GetParam(0));
        if (goal == null)
        {
            return false;
        }

        goal.Initial(this.GetParam(1));
        return true;
    }

    public bool CmdStopGoal()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        Goal goal = scene.GetGoal(this.GetParam(0));
        if (goal == null)
        {
            return false;
        }

        goal.End();
        return true;
    }

    public bool CmdIsGoal()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        for (int i = 0; i < this.m_paramCount; i++)
        {
            Goal goal = scene.GetGoal(this.GetParam(i));
            if (goal != null && goal.m_selectedStateIndex != -1)
            {
                return true;
            }
        }

        return false;
    }

    public bool CmdToState()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        Goal goal = (this.m_paramCount == 0) ? null : scene.GetGoal(this.GetParam(0));
        if (goal == null)
        {
            goal = this.m_script.m_goal;
        }

        if (goal == null || goal.m_selectedStateIndex == -1)
        {
            return false;
        }

        string stateName = this.GetParam(1);
        // An empty state name means the goal's first state.
        if (stateName == "" && goal.m_states.Length != 0)
        {
            stateName = goal.m_states[0].m_name;
        }

        int stateIndex = goal.GetStateIndex(stateName);
        if (stateIndex == -1)
        {
            return false;
        }

        int delayMs = (this.m_paramCount < 3) ? 0 : G.ToInt(this.GetParam(2));
        if (delayMs == 0)
        {
            goal.ChangeState(stateIndex);
        }
        else
        {
            scene.m_gotoGoals.Add(new Delay(Delay.GOAL, delayMs / 1000f, goal.m_name)
            {
                m_fromState = goal.m_selectedStateIndex,
                m_toState = stateIndex
            });
        }

        return true;
    }

    public bool CmdFirstState()
    {
        Scene scene = G.m_game.GetScene();
        if (scene == null)
        {
            return false;
        }

        Goal goal = (this.m_paramCount == 0) ? null : scene.GetGoal(this.GetParam(0));
        if (goal == null)
        {
            goal = this.m_script.m_goal;
        }

        if (goal == null || goal.m_selectedStateIndex == -1)
        {
            return false;
        }

        int delayMs = (this.m_paramCount >= 2) ? G.ToInt(this.GetParam(1)) : 0;
        if (delayMs == 0)
        {
            goal.ChangeState(0);
        }
        else
        {
            scene.m_gotoGoals.Add(new Delay(Delay.GOAL, delayMs / 1000f, goal.m_name)
            {
                m_fromState = goal.m_selectedStateIndex,
                m_toState = 0
            });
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
