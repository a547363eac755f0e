using UnityEngine;
using Xunit;

// Job 16: effects loaded from the data, drawn with the layers they target, from the scene's
// shaders or else the global ones; setShaders and setSceneShaders choose them.
public class EffectTests
{
	static Effect Fx(string uid) { return G.m_game.GetShader(uid); }
	static int Count(string rain) { return ((EffectItem_Rain)Fx(rain).m_items[0]).m_material.GetInt("_count"); }

	// Globally rainA on the back layer (rain, then grayscale over it), bcs on mask A (drawn at half
	// opacity), sepia on mask B (none).
	static GameDef Def(string start, params (string, string)[] events)
	{
		GameDef d = Harness.Room(start, events);
		d.Noise = new Img(16, 16);
		d.Lut = new Img(256, 16);
		d.LutStyles["warm"] = 3;
		d.Shaders = new[] { "rainA", "bcs", "sepia" };
		d.Effects.Add(new EffectDef("bcs", new[] { 3 }, ("BCS", new[] { "brightness", "1.5", "contrast", "0.5", "saturation", "2" })));
		d.Effects.Add(new EffectDef("sepia", new[] { 4 }, ("Colorization", new[] { "shadow", "40,20,0", "highlight", "#FFDCA0", "smooth", "40", "gain", "150", "dynamic", "yes", "fusion", "Mask" })));
		d.Effects.Add(new EffectDef("fire", new[] { 1 }, ("Fire", new[] { "speed", "2.5" })));
		d.Effects.Add(new EffectDef("gray", new[] { 10 }, ("Grayscale", new[] { "fusion", "Addition" }), ("LUT", new[] { "Style", "warm" })));
		foreach ((string uid, string count) in new[] { ("rainA", "500"), ("rainB", "20"), ("rainC", "30") })
			d.Effects.Add(new EffectDef(uid, new[] { 0 }, ("Rain", new[] { "count", count, "distance", "0", "color", "200,200,255" }), ("Grayscale", new string[0])));
		d.Scenes[0].Masks[0] = new LayerDef { Img = new Img(320, 240), MinOpacity = 0.5f, MaxOpacity = 0.5f };
		return d;
	}

	[Fact]
	public void LoadedFromTheDataAndDrawnWithTheirLayers()
	{
		Game g = Harness.Start(Def("delay b 300\ndelay c 600", ("b", "setShaders rainB"), ("c", "setSceneShaders \"\" rainC")));
		EffectItem_BCS bcs = (EffectItem_BCS)Fx("bcs").m_items[0];
		EffectItem_Colorization sepia = (EffectItem_Colorization)Fx("sepia").m_items[0];
		Assert.Equal((1.5f, 0.5f, 2f), (bcs.m_brightness, bcs.m_contrast, bcs.m_saturation));
		Assert.Equal((0.2f, 1f, 1f, 2f), (sepia.m_smooth, sepia.m_grainGain, sepia.m_grainSpeed, sepia.m_fusion));
		Assert.Equal(new Color(1f, 220 / 255f, 160 / 255f), sepia.m_highlightColor);
		Assert.Equal(2.5f, ((EffectItem_Fire)Fx("fire").m_items[0]).m_speed);
		Assert.Equal(1f, Fx("gray").m_items[0].m_fusion);
		Assert.Equal(3, ((EffectItem_LUT)Fx("gray").m_items[1]).m_index);
		EffectItem_Rain rain = (EffectItem_Rain)Fx("rainA").m_items[0];
		Assert.Equal((100, 1f), (rain.m_count, rain.m_distance));

		// Drawn: rainA with the back layer, bcs with mask A; not sepia, as there is no mask B.
		Assert.Equal(100, Count("rainA"));
		Assert.Equal(Color.white, bcs.m_material.color);
		Assert.Equal(new Color(), sepia.m_material.color);
		Assert.Equal(0, Count("rainB"));
		Harness.Frames(15);
		Assert.Equal(20, Count("rainB"));
		Assert.Same(Fx("rainB"), g.GetFx(FXO.BACK));
		Assert.Null(g.GetFx(FXO.SCENE_MASK0));
		Harness.Frames(20);
		Assert.Equal(30, Count("rainC"));
		Assert.Same(Fx("rainC"), g.GetFx(FXO.BACK));
	}

	// Both choices are saved and loaded; with no arguments each goes back to the data's own.
	[Fact]
	public void ChoicesAreSavedAndRevert()
	{
		GameDef d = Def("setShaders rainB\nsetSceneShaders \"\" rainC\nsave\ndelay d 300",
			("d", "setShaders\nsetSceneShaders \"\"\ndelay e 300"), ("e", "load"));
		Game g = Harness.Start(d);
		Assert.Same(Fx("rainC"), g.GetFx(FXO.BACK));
		Harness.Frames(15);
		Assert.Same(Fx("rainA"), g.GetFx(FXO.BACK));
		Assert.Same(Fx("bcs"), g.GetFx(FXO.SCENE_MASK0));
		Harness.Frames(20);
		Assert.Same(Fx("rainC"), g.GetFx(FXO.BACK));
		Assert.Same(Fx("rainB"), g.m_shaders.Get(0));
	}
}
