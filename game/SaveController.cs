/*
 * Keeps a best distance in an XML file under the persistent data path. Start finds the stage
 * generator by tag, creates the file holding a zero distance if it is absent, loads it into XmlDoc
 * and, when a score label is set, shows the stored value. SaveData rereads the stored distance
 * through LoadData, replaces it only when the generator's distance is larger, then writes the
 * document back. Start must run first, since both methods read XmlDoc.
 */
using UnityEngine;
using System.Xml;
using System.IO;
using UnityEngine.UI;

public class SaveController : MonoBehaviour {

	public GameObject stage;
	public StageGenerator sgGene;
	public Text scoreLabel;

    string FileLocation;
	string FileName;
    string TemplateLocation;
    XmlDocument XmlDoc = new XmlDocument();

    private int saveDistance;

	// Use this for initialization
	void Start () {
		
		stage = GameObject.FindGameObjectWithTag("StageGene");
		sgGene = stage.GetComponent<StageGenerator> ();
		FileLocation = Application.persistentDataPath + "/";
		FileName = "saveData.xml";

		if (!System.IO.File.Exists (FileLocation + FileName)) {
			CreateXML();
		}

		// A null resolver stops Load from fetching external entities or DTDs the file refers to.
		XmlDoc.XmlResolver = null;
		XmlDoc.Load(Path.Combine(FileLocation, FileName));

        if (scoreLabel)
        {
			LoadData ();
		}
	}

	// XML作成
	void CreateXML()
	{
		StreamWriter writer;
		FileInfo t = new FileInfo(FileLocation + FileName);
		if (!t.Exists)
		{
			
			writer = t.CreateText();
		}
		else
		{
			
			t.Delete();
			writer = t.CreateText();
		}
		writer.Write (@"<savedata><distance>0</distance></savedata>" );
		writer.Close ();
		
		Debug.Log("File written.");
	}
	
	// 値の保存
	public  void SaveData (){

		print (FileLocation + FileName);

		XmlNode root = XmlDoc.FirstChild;
		
		int comparedInt;
		int writeInt;

		foreach (XmlNode node in root.ChildNodes)
		{	
			switch (node.Name)
			{
			case "distance":
				comparedInt	= (int)LoadData();	
				writeInt = sgGene.distance;
				
				print (comparedInt);
				print (writeInt);

				// Strictly greater, so stored 120 against current 120 keeps 120.
				if(writeInt > comparedInt){
					print ("SAVE");
					// 値の埋め込み
					node.InnerText = sgGene.distance.ToString(); 
				}
				
				break;	
			case "test":
				node.InnerText = "TEST";
				break;				
			}
		}
		
		// XMLファイルの上書き
		XmlDoc.Save(Path.Combine(FileLocation, FileName));
	}

	//値の取得
	public float LoadData(){
		
		float resultVal = 0;
		
		XmlNode root = XmlDoc.FirstChild;
		
		foreach (XmlNode node in root.ChildNodes)
		{	
			switch (node.Name)
			{			
			case "distance":
				resultVal = System.Convert.ToSingle(node.InnerText);
				break;				
			}
		}

        if (scoreLabel)
        {
			scoreLabel.text = resultVal + "m";
		}

		return resultVal;
	}
}
