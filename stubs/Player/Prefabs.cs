// Stands in for the prefabs under the game's Resources folder: registers, for Resources.Load, a factory
// that builds each one (Prefabs/GameManager, Prefabs/Metronome/Metronome, Prefabs/RecordedSong).
using UnityEngine;
using UnityEngine.UI;
using TouchScript.Gestures;
using Torvotor.GUI;
using Torvotor.Metronome;
using Torvotor.Percussion.Utils;
using Torvotor.TorvotorGUI;
using static Scene;
using static Torvotor.TorvotorGUI.GUIModel;

static class Prefabs
{
	public static void Register()
	{
		Resources.Register("Prefabs/GameManager", () =>
		{
			GameObject go = new GameObject("GameManager");
			go.AddComponent<GameManager>();
			return go;
		});
		Resources.Register("Prefabs/Metronome/Metronome", BuildMetronome);
		Resources.Register("Prefabs/RecordedSong", () =>
		{
			GameObject row = Obj(null, "RecordedSong");
			Label(row.transform, "SongName", "", 0, 0);
			Label(row.transform, "SongTime", "", 300, 0);
			Button<UIButtonClick>(row.transform, "Play", GuiActions.RecordedSongPlay, 500, 0);
			Button<UIButtonClick>(row.transform, "Delete", GuiActions.RecordedSongDelete, 600, 0);
			row.AddComponent<RecordedSong>();
			return row;
		});
	}

	/// <summary>
	/// The metronome: its switch (metronomeOFF), close button, dimming background and the panel
	/// (MetronomeGUI) with every child the controller and Metronome.Init look up. Metronome.Init lays
	/// most of them out.
	/// </summary>
	static GameObject BuildMetronome()
	{
		GameObject root = Obj(null, "Metronome");
		root.AddComponent<Torvotor.Metronome.Metronome>();
		SpriteObj(root.transform, "BackgroundCollider").transform.localScale = new Vector3(40, 20, 1);
		MetButton<GUIButton>(root.transform, "close");
		GameObject off = MetButton<GUIButton>(root.transform, "metronomeOFF").gameObject;
		off.AddComponent<LongPressGesture>();
		off.AddComponent<PanGesture>();
		off.AddComponent<MetOFF_LongPressScript>();

		GameObject gui = Obj(root.transform, "MetronomeGUI");
		Transform tapVolume = Obj(gui.transform, "TapVolume_Side").transform;
		MetButton<GUIButton>(tapVolume, "tap_button");
		Slider tempo = SliderObj(tapVolume, "SliderTempo", 20, 240);
		Arrow(tempo.transform, "arrow_down", MetronomeGUIController.SliderValuesTypes.tempo, MetronomeGUIController.Directions.down, -100);
		Arrow(tempo.transform, "arrow_up", MetronomeGUIController.SliderValuesTypes.tempo, MetronomeGUIController.Directions.up, 100);
		Label(tempo.transform, "tempoValue_txt", "", 0, 30);
		Slider volume = SliderObj(tapVolume, "SliderVolume", 0, 1);
		Arrow(volume.transform, "minus", MetronomeGUIController.SliderValuesTypes.volume, MetronomeGUIController.Directions.down, -100);
		Arrow(volume.transform, "plus", MetronomeGUIController.SliderValuesTypes.volume, MetronomeGUIController.Directions.up, 100);
		SpriteObj(tapVolume, "borderline_0");
		Label(tapVolume, "tempoName_Txt", "");

		Transform meterPlay = Obj(gui.transform, "MeterPlay_Side").transform;
		Transform meter = Obj(meterPlay, "Meter").transform;
		Label(MetButton<GUIButton>(meter, "frame_metrumDown", 0, -1).transform, "metrumDown_txt", "");
		Label(MetButton<GUIButton>(meter, "frame_metrumUp", 0, 1).transform, "metrumUp_txt", "");
		MetButton<GUIButton>(meter, "arrow_down_metrumDown", 1, -1.5f);
		MetButton<GUIButton>(meter, "arrow_up_metrumDown", 1, -0.5f);
		MetButton<GUIButton>(meter, "arrow_down_metrumUp", 1, 0.5f);
		MetButton<GUIButton>(meter, "arrow_up_metrumUp", 1, 1.5f);
		Label(meter, "metrum_txt", "/");
		Label(meter, "metrum5_txt", "");
		Transform changeMusic = Obj(meterPlay, "ChangeMusic").transform;
		for (int i = 0; i < 3; i++)
			MetButton<GUIButton>(changeMusic, "changeMusic" + i, -1.5f + 1.5f * i, 0);
		Transform play = MetButton<GUICheckBox>(meterPlay, "play").transform;
		SpriteObj(play, "Checked");
		SpriteObj(play, "Unchecked");
		SpriteObj(meterPlay, "borderline_1");

		MetronomeGUIController controller = gui.AddComponent<MetronomeGUIController>();
		// The volume slider's On Value Changed, as set in the inspector.
		volume.onValueChanged.AddListener(value => controller.SliderVolumeChange());
		return root;
	}

	/// <summary>A metronome button with its look.</summary>
	static T MetButton<T>(Transform parent, string name, float x = 0, float y = 0) where T : GUIButton
	{
		GameObject go = SpriteObj(parent, name, x, y);
		return go.AddComponent<T>();
	}

	/// <summary>A slider arrow: a button whose double tap sets the slider to its end and long press steps it.</summary>
	static void Arrow(Transform slider, string name, MetronomeGUIController.SliderValuesTypes type, MetronomeGUIController.Directions direction, float x)
	{
		GameObject go = MetButton<GUIButton>(slider, name, x, 0).gameObject;
		go.AddComponent<TapGesture>().NumberOfTapsRequired = 2;
		go.AddComponent<LongPressGesture>();
		DoubleTap_LongPressScript script = go.AddComponent<DoubleTap_LongPressScript>();
		script.type = type;
		script.direction = direction;
	}
}
