// Stands in for the NativeDialogs plug-in (native Android/iOS message boxes and progress
// dialogs). A message box is printed ("[MessageBox] ...") and waits until Answer is called, by
// the host's `answer` command or by a test; boxes opened while one waits are queued and answered
// oldest first.
using System;
using System.Collections.Generic;

public class NativeDialogs
{
	public class MessageBox
	{
		public string Title { get; private set; }
		public string Message { get; private set; }
		public string[] Buttons { get; private set; }
		public bool Cancelable { get; private set; }
		internal Action<string> Callback { get; private set; }

		internal MessageBox(string title, string message, string[] buttons, bool cancelable, Action<string> callback)
		{
			Title = title;
			Message = message;
			Buttons = buttons == null ? new string[0] : (string[])buttons.Clone();
			Cancelable = cancelable;
			Callback = callback;
		}
	}

	private static NativeDialogs instance;

	public static NativeDialogs Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new NativeDialogs();
			}
			return instance;
		}
	}

	private readonly Queue<MessageBox> pending = new Queue<MessageBox>();

	/// <summary>The oldest box waiting for an answer, or null.</summary>
	public MessageBox Pending
	{
		get { return pending.Count > 0 ? pending.Peek() : null; }
	}

	/// <summary>All boxes waiting, oldest first.</summary>
	public MessageBox[] PendingBoxes
	{
		get { return pending.ToArray(); }
	}

	/// <summary>The open progress dialog's title and message, or null when none is open.</summary>
	public string ProgressTitle { get; private set; }
	public string ProgressMessage { get; private set; }

	public void ShowMessageBox(string title, string message, string[] buttons, bool cancelable, Action<string> callback)
	{
		MessageBox box = new MessageBox(title, message, buttons, cancelable, callback);
		pending.Enqueue(box);
		Console.WriteLine("[MessageBox] " + title + ": " + message + " [" + string.Join("] [", box.Buttons) + "]");
	}

	/// <summary>
	/// Answers the oldest waiting box with a button, given by its text (exact, else ignoring case) or its index, and calls
	/// the box's callback with the button's text. Returns false, answering nothing, when no box
	/// waits or it has no such button.
	/// </summary>
	public bool Answer(string button)
	{
		MessageBox box = Pending;
		if (box == null || button == null)
		{
			return false;
		}
		string chosen = null;
		foreach (string b in box.Buttons)
		{
			if (b == button)
			{
				chosen = b;
				break;
			}
		}
		if (chosen == null)
		{
			foreach (string b in box.Buttons)
			{
				if (b != null && string.Equals(b.Trim(), button.Trim(), StringComparison.OrdinalIgnoreCase))
				{
					chosen = b;
					break;
				}
			}
		}
		int index;
		if (chosen == null && int.TryParse(button.Trim(), out index) && index >= 0 && index < box.Buttons.Length)
		{
			chosen = box.Buttons[index];
		}
		if (chosen == null)
		{
			return false;
		}
		pending.Dequeue();
		if (box.Callback != null)
		{
			box.Callback(chosen);
		}
		return true;
	}

	public void ShowProgressDialog(string title, string message, bool cancelable, bool indeterminate)
	{
		ProgressTitle = title;
		ProgressMessage = message;
		Console.WriteLine("[ProgressDialog] " + title + ": " + message);
	}

	public void HideProgressDialog()
	{
		ProgressTitle = null;
		ProgressMessage = null;
	}

	/// <summary>For tests: drops all waiting boxes and the progress dialog without answering.</summary>
	public static void Reset()
	{
		instance = null;
	}
}
