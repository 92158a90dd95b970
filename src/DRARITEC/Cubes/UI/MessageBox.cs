/*
 * Shows a message with a button caption and runs the optional callback passed to Init each time
 * the window raises Closing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DRARITEC.Cubes.UI
{
	public class MessageBox : Window
	{
		[SerializeField] 
		private Text message;
		[SerializeField] 
		private Text button;

		private System.Action OnClickOk;

		public void Init(string message, string button, System.Action OnClick)
		{
			this.message.text = message;
			this.button.text = button;
			this.OnClickOk = OnClick;
			Closing += OnClose;
		}
		
		public void OnClose()
		{
			if(OnClickOk != null)
				OnClickOk();
		}
	}
}
