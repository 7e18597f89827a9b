using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Plays the engine's part: starts the server stand-in, builds the first scene and plays frames
	/// as the commands read from standard input say.
	/// </summary>
	public class Program
	{
		public bool Quit { get; private set; }
		public GameServer.GameServer Server { get; private set; }

		public static int Main(string[] args)
		{
			Program host = new Program();
			host.Start(args.Length > 0 ? args[0] : "MainMenu");
			string line;
			while (!host.Quit && (line = Console.ReadLine()) != null)
			{
				try { Console.Write(host.Execute(line)); }
				catch (Exception e) { Console.WriteLine("Exception: " + e); }
			}
			host.Server.Stop();
			return 0;
		}

		/// <summary>Starts the server stand-in (or uses the one given), points APIUtil at it and builds the scene.</summary>
		public void Start(string scene, GameServer.GameServer server = null)
		{
			Server = server ?? GameServer.GameServer.Start();
			Environment.SetEnvironmentVariable("GAME_API_URL", Server.BaseUrl);
			Engine.SceneBuilder = SceneBuilder.Build;
			Engine.QuitHandler = () => Quit = true;
			// A game scene started directly plays its own level with the saved scores read, as the
			// stage page would leave them.
			if (scene.StartsWith("Game"))
			{
				GameUtil gameUtil = GameUtil.GetInstance();
				gameUtil.ReadGameScores();
				for (int i = 0; i < GameUtil.levelCount; i++)
					if (gameUtil.GetLevelName(i) == scene)
					{
						gameUtil.gameLevel = (Level)i;
						gameUtil.gameScorePoint = GameDataUtil.GetInstance().gameDataList[i].scorePoint;
						gameUtil.currentGameListIndex = Math.Max(0, Array.IndexOf(gameUtil.gameList, i));
					}
			}
			Engine.LoadScene(scene);
			Engine.Step();
		}

		/// <summary>The active objects by name, each name's in the order that "name#k" counts them.</summary>
		static ILookup<string, GameObject> Named()
		{
			return Engine.All().Where(o => o.activeInHierarchy).ToLookup(o => o.name);
		}

		/// <summary>An active object by name; "name#k" is the k-th of several that share the name, as `show` numbers them.</summary>
		static GameObject Find(string name)
		{
			int hash = name.LastIndexOf('#'), k;
			GameObject go = hash > 0 && int.TryParse(name.Substring(hash + 1), out k) ? Named()[name.Substring(0, hash)].ElementAtOrDefault(k - 1) : null;
			if (go == null) go = GameObject.Find(name);
			if (go == null) go = Named()[name].FirstOrDefault();
			if (go == null) throw new ArgumentException("No active object " + name);
			return go;
		}

		static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		/// <summary>Runs one command; returns what it prints.</summary>
		public string Execute(string line)
		{
			string[] a = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0) return "";
			switch (a[0])
			{
				case "click":
					// A whole number goes as an int, any other as a float (a slider's value).
					int n;
					if (a.Length > 3) Find(a[1]).SendMessage(a[2], int.TryParse(a[3], out n) ? (object)n : F(a[3]));
					// Buttons joined by '+' are pressed in the same frame (two fingers).
					else foreach (string m in a[2].Split('+')) Find(a[1]).SendMessage(m);
					Engine.Step();
					break;
				case "key":
					Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true));
					Engine.Step();
					Engine.Step();
					break;
				case "mouse":
					Input.SetMouse(new Vector3(F(a[1]), F(a[2]), 0));
					if (a.Length > 3) Input.MouseButton(a[3] == "down");
					Engine.Step();
					break;
				case "tilt":
					Input.acceleration = new Vector3(F(a[1]), F(a[2]), F(a[3]));
					Engine.Step();
					break;
				case "touch":
					Physics.Touch(Find(a[1]), Find(a[2]));
					Engine.Step();
					break;
				case "untouch":
					Physics.Separate(Find(a[1]), Find(a[2]));
					Engine.Step();
					break;
				case "answer":
					NativeDialogs.Instance.Answer(string.Join(" ", a.Skip(1)));
					Engine.Step();
					break;
				case "wait":
					Engine.Run(F(a[1]));
					break;
				case "show":
					return Show();
				case "quit":
					Quit = true;
					break;
				default:
					return "Unknown command " + a[0] + "\n";
			}
			return "";
		}

		/// <summary>
		/// The active objects (but those outside a panel's clip area), indented by depth, with their
		/// label texts, sprite names, screen positions (where not at their parent's place), colours
		/// (where not white), transparency, fill, turn, materials and the messages their buttons send.
		/// </summary>
		public static string Show()
		{
			StringBuilder sb = new StringBuilder();
			ILookup<string, GameObject> named = Named();
			foreach (GameObject go in Engine.All().Where(o => o.transform.parent == null && o.activeInHierarchy))
				Show(go.transform, 0, sb, named);
			return sb.ToString();
		}

		static void Show(Transform t, int depth, StringBuilder sb, ILookup<string, GameObject> named)
		{
			if (!t.gameObject.activeSelf || !Seen(t)) return;
			sb.Append(new string(' ', depth * 2)).Append(t.gameObject.name);
			GameObject[] same = named[t.gameObject.name].ToArray();
			if (same.Length > 1) sb.Append('#').Append(Array.IndexOf(same, t.gameObject) + 1);
			UILabel label = t.gameObject.GetComponents<UILabel>().FirstOrDefault();
			if (label != null) sb.Append(" \"").Append(label.text).Append('"');
			UISprite sprite = t.gameObject.GetComponents<UISprite>().FirstOrDefault();
			if (sprite != null) sb.Append(" [").Append(sprite.spriteName).Append(sprite.enabled ? "]" : "] off");
			UIWidget widget = (UIWidget)label ?? sprite;
			Color colour = widget != null ? widget.color : Color.white;
			if (colour.r != 1 || colour.g != 1 || colour.b != 1) sb.Append(" #").Append(string.Concat(new[] { colour.r, colour.g, colour.b }.Select(v => ((int)Math.Round(v * 255)).ToString("X2"))));
			if (colour.a < 1) sb.Append(" alpha ").Append(Math.Round(colour.a, 2).ToString(CultureInfo.InvariantCulture));
			if (sprite != null && sprite.fillAmount < 1) sb.Append(" fill ").Append(Math.Round(sprite.fillAmount, 2).ToString(CultureInfo.InvariantCulture));
			if (t.localPosition.x != 0 || t.localPosition.y != 0)
			{
				// In the pixels that `mouse` takes: the cameras look at the world's origin, one unit a pixel.
				Vector3 p = t.position;
				sb.Append(" @").Append(Math.Round(p.x + Screen.width / 2f)).Append(',').Append(Math.Round(p.y + Screen.height / 2f));
			}
			Renderer renderer = t.gameObject.GetComponents<Renderer>().FirstOrDefault();
			// A model whose faces the scene lays out shows only the face turned to the viewer; another object its turn on the screen.
			FaceLayout faces = t.gameObject.GetComponents<FaceLayout>().FirstOrDefault();
			double turn = Math.Round(t.localEulerAngles.z);
			if (faces == null && turn % 360 != 0) sb.Append(" turn ").Append(turn);
			int facing = faces != null ? faces.Facing() : -1;
			string[] materials = renderer == null ? new string[0] : renderer.materials.Where((m, k) => m != null && !string.IsNullOrEmpty(m.name) && (faces == null || k == facing)).Select(m => m.name).ToArray();
			if (materials.Length > 0) sb.Append(" (").Append(string.Join(", ", materials)).Append(')');
			string[] messages = Messages(t.gameObject).ToArray();
			if (messages.Length > 0) sb.Append(" {").Append(string.Join(", ", messages)).Append('}');
			sb.Append('\n');
			foreach (Transform c in t) Show(c, depth + 1, sb, named);
		}

		/// <summary>
		/// The messages an object's buttons send it: its scripts' Btn… methods that take nothing and do
		/// something, and OnClick where it listens for taps.
		/// </summary>
		static IEnumerable<string> Messages(GameObject go)
		{
			foreach (MonoBehaviour c in go.GetComponents<MonoBehaviour>())
			{
				if (c is UIEventListener && ((UIEventListener)c).onClick != null) yield return "OnClick";
				HashSet<string> seen = new HashSet<string>();
				for (Type x = c.GetType(); x != typeof(MonoBehaviour); x = x.BaseType)
					foreach (MethodInfo m in x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name.StartsWith("Btn") && m.GetParameters().Length == 0 && seen.Add(m.Name) && Acts(m)) yield return m.Name;
			}
		}

		/// <summary>Whether a method does something: more than return, or than call a method of its own that does nothing.</summary>
		static bool Acts(MethodBase m)
		{
			MethodBody body = m.GetMethodBody();
			// An abstract method's overrides may act.
			if (body == null) return true;
			byte[] il = body.GetILAsByteArray();
			for (int i = 0; i < il.Length; i++)
			{
				byte op = il[i];
				if (op == 0x1F) i++; // ldc.i4.s and its operand
				else if (op == 0x28 || op == 0x6F) // call, callvirt
				{
					MethodBase callee = m.Module.ResolveMethod(BitConverter.ToInt32(il, i + 1));
					if (!callee.DeclaringType.IsAssignableFrom(m.DeclaringType) || Acts(callee)) return true;
					i += 4;
				}
				// Anything but nop, ldarg.0, ldc.i4.m1 to ldc.i4.8 and ret.
				else if (op != 0x00 && op != 0x02 && (op < 0x15 || op > 0x1E) && op != 0x2A) return true;
			}
			return false;
		}

		/// <summary>Whether an object, or one under it, lies inside the clip area of the panel above it (outside it NGUI draws nothing).</summary>
		static bool Seen(Transform t)
		{
			for (Transform p = t.parent; p != null; p = p.parent)
			{
				UIPanel panel = p.gameObject.GetComponents<UIPanel>().FirstOrDefault();
				if (panel == null || panel.clipRange.z <= 0 || panel.clipRange.w <= 0) continue;
				Vector3 q = p.InverseTransformPoint(t.position);
				Vector4 clip = panel.clipRange;
				if (Math.Abs(q.x - clip.x) <= clip.z / 2 && Math.Abs(q.y - clip.y) <= clip.w / 2) return true;
				foreach (Transform c in t) if (c.gameObject.activeSelf && Seen(c)) return true;
				return false;
			}
			return true;
		}
	}
}
