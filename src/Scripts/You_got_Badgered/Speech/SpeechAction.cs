/*
 * Cutscene step that shows a speech bubble. On its first call in range it builds head, box, text
 * and next-icon objects on layer 8, picks the text for the current language, and sets its own
 * duration from the text length. Later calls reveal the text at DrawSpeed characters per second
 * and show only the last five lines, and a click jumps to the end. After the end, a blocking step
 * holds the scene and flashes the icon until a click. It then destroys its objects and unblocks.
 */
using UnityEngine;

[System.Serializable]
public class SpeechAction : Action
{
	private int textLength;

	[SerializeField]
	public string Text = string.Empty;
	[SerializeField]
	public string FrenchText = string.Empty;
	[SerializeField]
	public string GermanText = string.Empty;
	[SerializeField]
	public string SpanishText = string.Empty;
	[SerializeField]
	public string ItalianText = string.Empty;
	[SerializeField]
	public string PortugueseText = string.Empty;
	[SerializeField]
	public string RussianText = string.Empty;
	[SerializeField]
	public string ChineseText = string.Empty;
	[SerializeField]
	public string KoreanText = string.Empty;
	[SerializeField]
	public string JapaneseText = string.Empty;
	[SerializeField]
	public Texture2D Character;
	[SerializeField]
	public Texture2D Box;
	[SerializeField]
	public Shader shader;
	[SerializeField]
	public Font font;
	[SerializeField]
	public position Position = position.Left;
	[SerializeField]
	public bool isPlayer = false;
		
	private GameObject head;
	private GameObject box;
	private TextMesh guitext;
	private GameObject nextIcon;
	private float characterSize = .2f;

	[SerializeField]
	//Specifies whether or not we want this to block.
	public bool block = true;

	/// <summary>
	/// Characters revealed per second.
	/// </summary>
	private int DrawSpeed = 20;
	/// <summary>
	/// Alpha change per call for the next icon. The sign flips at the 0.5 and 1 limits, so it
	/// pulses between them.
	/// </summary>
	private float flashDirection = -0.02f;

	private string _Text;
	private Vector3 TextPos = new Vector3();

	/// <summary>
	/// Characters per wrapped line. Chinese, Korean and Japanese lower it to 18.
	/// </summary>
	private int lineWidth = 25;

	public SpeechAction() : base("Speech Action") 
	{
	
	}
	
	public override void Call(InGameCutscene Scene)
	{
		base.Call(Scene);
		
		if(Input.GetMouseButtonUp(0) && !Scene.IsBlocked())
		{
			// Sets scene time two frames short of the end, so this call still draws. The extra
			// second in maxTime makes the whole text show.
			Scene.time = time+maxTime-2*Time.deltaTime;
		}
		
		//If we're in the time range that we want to be in, then draw the speech box and the 
		//speech.
		if(Scene.time < time+maxTime)
		{	
			// A null head marks the first call in range, which builds all display objects.
			if(head == null)
			{
				head = new GameObject("Head", typeof(MeshFilter), typeof(MeshRenderer));
				if(isPlayer)
					head.renderer.material.mainTexture = PlayerController.instance.CharacterData[(int)State.Character].SpeechHeadShot;
			   	else
					head.renderer.material.mainTexture = Character;
				head.renderer.material.shader = shader;
				head.renderer.material.color = Color.white;
				// Position is -1 or 1, giving x of ±5.67 and a y rotation of 0 or 180 degrees,
				// which mirrors the head to that side.
				head.transform.position = new Vector3(5.67f*(int)Position, -2.91f, -1);
				head.transform.eulerAngles = new Vector3(0, 90f + 90f * (int)Position, 0);             
				head.GetComponent<MeshFilter>().mesh = MiscMethods.CreatePlane(new Vector2(3.98f, 3.51f));
				head.layer = 8;
				
				box = new GameObject("Box", typeof(MeshFilter), typeof(MeshRenderer));
				box.renderer.material.mainTexture = Box;
				box.renderer.material.shader = shader;
				box.renderer.material.color = Color.white;
				box.transform.position = new Vector3(0,-3f,0);
				box.GetComponent<MeshFilter>().mesh = MiscMethods.CreatePlane(new Vector2(16f, 4f));
				box.layer = 8;
				
				//We create a textmesh for the speech box.
				guitext = (new GameObject
			 	("TextMesh", typeof(TextMesh))).GetComponent<TextMesh>();
				
				Camera scoreCam = GameObject.Find("Score/ScoreCamera").camera;
				TextPos.x = (head.transform.position + Vector3.right*2.5f).x;
				TextPos.y = -2.75f;
				TextPos.z = -1f;
				guitext.transform.position = TextPos;
				guitext.characterSize = characterSize;
				guitext.font = font;
				
				guitext.renderer.material = font.material;
				guitext.gameObject.layer = 8;

				nextIcon = new GameObject("NextIcon", typeof(MeshFilter), typeof(MeshRenderer));
				nextIcon.transform.position = new Vector3(6.95f, -4f, -1);
				nextIcon.renderer.material.mainTexture = Scene.nextIcon;
				nextIcon.renderer.material.shader = shader;
				nextIcon.renderer.material.color = Color.white;
				nextIcon.SetActive(false);
				nextIcon.GetComponent<MeshFilter>().mesh = MiscMethods.CreatePlane(new Vector2(1f,1f));
				nextIcon.layer = 8;

				switch(State.CurrentLanguage.systemLanguage)
				{
					case SystemLanguage.French: _Text = MiscMethods.WordWrap(FrenchText, lineWidth, 5); break;
					case SystemLanguage.German: _Text = MiscMethods.WordWrap(GermanText, lineWidth, 5); break;
					case SystemLanguage.Spanish: _Text = MiscMethods.WordWrap(SpanishText, lineWidth, 5); break;
					case SystemLanguage.Italian: _Text = MiscMethods.WordWrap(ItalianText, lineWidth, 5); break;
					case SystemLanguage.Portuguese: _Text = MiscMethods.WordWrap(PortugueseText, lineWidth, 5); break;
					case SystemLanguage.Russian: _Text = MiscMethods.WordWrap(RussianText, lineWidth, 5); break;
					case SystemLanguage.Chinese: lineWidth = 18; _Text = MiscMethods.WordWrap(ChineseText, lineWidth, 5); break;
					case SystemLanguage.Korean: lineWidth = 18; _Text = MiscMethods.WordWrap(KoreanText, lineWidth, 5); break;
					case SystemLanguage.Japanese: lineWidth = 18; _Text = MiscMethods.WordWrap(JapaneseText, lineWidth, 5); break;
					default: _Text = MiscMethods.WordWrap(Text, lineWidth, 5); break;
				}

				// Duration covers the reveal plus one second, rounded up. For example, 50
				// characters at 20 per second gives ceil(2.5 + 1) = 4 s.
				maxTime = Mathf.Ceil(_Text.Length*1f/(DrawSpeed) + 1);
			}
			
			int oldLength = textLength;
			// Characters to reveal so far. For example, 1.3 s into the step gives 26.
			textLength = Mathf.CeilToInt((Scene.time-time)*DrawSpeed);
			
			if(textLength > _Text.Length) textLength = _Text.Length;
			
				if (textLength <= _Text.Length)
				{
					string toShow = _Text.Substring(0, textLength);
					string[] temp = toShow.Split('\n');
					int start = 0;

					// Adds each earlier line's length plus its newline, so the substring keeps
					// only the last five lines.
					for(int i=0;i < temp.Length - 5;i++)
					{
						start += temp[i].Length + 1;
					}

					guitext.text = toShow.Substring(start);

				}
			// Raises the text 0.3125 per extra line, so added lines grow it upward. For example,
			// three lines raise it by 0.625.
			guitext.transform.position = TextPos + 0.3125f*(guitext.text.Split('\n').Length-1)*Vector3.up;
		}
		else if(Scene.time >= time+maxTime && head)
		{
			// A blocking step holds the scene and pulses the next icon's alpha.
			if(block)
			{
				Scene.Block();
				nextIcon.SetActive(true);
			
				Color col = nextIcon.renderer.material.color;
			
				col.a += flashDirection;
			
				if(col.a >= 1 || col.a <= 0.5f)
				{
					flashDirection = -flashDirection;
				}
			
				nextIcon.renderer.material.color = col;
			}
			
			// Cleans up once the scene is unblocked or on a click, then releases the block.
			if(!Scene.IsBlocked() || Input.GetMouseButtonUp(0))
			{
				Destroy(head);
				Destroy(box);
				Destroy(guitext.gameObject);
				Destroy(nextIcon);
				Scene.UnBlock();
			}
		}
	}
	
	public override Action Clone()
	{
		SpeechAction action = this.BaseClone<SpeechAction>();
		action.Text = Text;
		action.Character = Character;
		action.Box = Box;
		action.TextPos = TextPos;
		action.Position = Position;
		action.shader = shader;
		action.font = font;
		action.characterSize = characterSize;
		
		action.isPlayer = isPlayer;
		
		//Copies over whether or not we want to block.
		action.block = block;

		return action;	
	}

	/// <summary>
	/// The values are signs used to mirror the head's x position and rotation.
	/// </summary>
	public enum position {
		Left = -1, Right = 1
	}
}
