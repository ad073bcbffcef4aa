// Starts the game: the host's frame loop, fed typed commands one a line, printing after each what
// the screen would show.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

Host host = new Host();
bool quit = false;
Application.quitting += () => quit = true;
Console.WriteLine(host.Status());
for(string line; !quit && (line = Console.ReadLine()) != null;) Console.WriteLine(host.Run(line));

public class Host{
	const string usage = "usage: click NAME | key Tab|Space | move H V | mouse X Y | fire on|off | wait SECONDS";

	public Host(){
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.Reset();
		Scenes.Register();
		SceneManager.LoadScene(0);
		Engine.Step();
	}

	/// <summary>Runs one command and the frames it calls for; a line it can't read changes nothing.</summary>
	public string Run(string line){
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string verb = words.FirstOrDefault(), argument = words.Length == 2 ? words[1] : null;
		float x = 0, y = 0;
		bool pair = words.Length == 3 && float.TryParse(words[1], out x) && float.TryParse(words[2], out y);
		int frames = 1;
		if(verb == "click" && argument != null && GameObject.Find(argument) != null)
			foreach(MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>()) behaviour.GetType().GetMethod(argument)?.Invoke(behaviour, null);
		else if(verb == "key" && Enum.GetNames<KeyCode>().Contains(argument)) Input.Press(Enum.Parse<KeyCode>(argument));
		else if(verb == "move" && pair){
			Input.SetAxis("Horizontal", x);
			Input.SetAxis("Vertical", y);
		}else if(verb == "mouse" && pair) Input.mousePosition = new Vector3(x, y);
		else if(verb == "fire" && (argument == "on" || argument == "off")) Input.SetMouseButton(0, argument == "on");
		else if(verb == "wait" && float.TryParse(argument, out x) && x >= 0) frames = (int)MathF.Round(x / Time.deltaTime);
		else return usage;
		for(int i = 0; i < frames; i++) Engine.Step();
		return Status();
	}

	public string Status(){
		string status = $"t={Time.time:0.00} scene={SceneManager.GetActiveScene().name}";
		TitleManager title = Object.FindObjectsOfType<TitleManager>().FirstOrDefault();
		if(title != null) status += $" buttons={Shows(title.buttons)} credits={Shows(title.CreditsPage)}";
		GameManager game = GameManager.Get();
		if(game != null){
			Slider energy = GameHUD.Get().energySlider;
			Image icon = GameHUD.Get().powerUpImage;
			status += $" energy={energy.value}/{energy.maxValue} powerup={(icon.gameObject.activeSelf ? icon.sprite.name : "none")}" +
				$" creatures={game.creatureCount} enemies={game.enemyCount} groups={game.groups.Count} selected={game.selectedGroupIndex}" +
				$" player={GameObject.FindWithTag("Player").transform.position}";
		}
		status += " sounds=" + string.Join(",", AudioSource.played.Select(clip => clip?.name));
		AudioSource.played.Clear();
		return status;
	}

	static string Shows(GameObject obj) => obj.activeSelf ? "shown" : "hidden";
}
