/*
 * Window with no setup of its own; Accept closes it and then raises OnAccept for the caller.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TorvaRio.DeadlyRage.UI
{
	public class PrivacyAgreement : WindowController
	{
		public event Action OnAccept;
	
		protected override void OnInit(Context context)
		{}

		protected override void ShowAction()
		{}
		
		public void Accept()
		{
			Close();
			OnAccept?.Invoke();
		}
	}
}
