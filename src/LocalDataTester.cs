/*
 * Saves a sample object under the "Stuff" key with the sync flag, then starts a sync. SendData
 * packs only run and player data, so this value is never included.
 */
using UnityEngine;

public class LocalDataTester : MonoBehaviour {

	private void Start () {

		Stuff stuff = new Stuff(1,22.22222,"Other Stuffs");
		string json = LitJson.JsonMapper.ToJson(stuff);
		LocalDataManager.Instance.SaveData("Stuff",json,true);

		LocalDataManager.Instance.SyncData();
	}


	public class Stuff{
		public int junk;
		public double doubleJunk;
		public string otherJunk;

		public Stuff(int junk, double doubleJunk, string otherJunk)
		{
			this.junk = junk;
			this.doubleJunk = doubleJunk;
			this.otherJunk = otherJunk;
		}
	}
}
