/*
 * Sets the credit window's label keys, then hands off to WBase.Start.
 */
using UnityEngine;

public class WCredits : WBase {

	protected override void Start () {

		labels = new string[] {
			"CREDITS", "DEVELOPER1", "PRODUCER", "PROGRAMMING", "NAME1", "GDESIGN", "SOUND", "NAME2", "ART", "NAME10", "NAME11", "MUSIC", "NAME20", "NAME21"
		};

		base.Start ();
	}
}
