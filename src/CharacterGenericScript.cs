/*
 * Sets up and drives the visuals of the played character: it finds the parts under the "mon_lum"
 * child, picks their sprites from the parsed data for the lum type, faces the character left or
 * right, pulses its glow and moves it in depth around the UI fade layer. Awake runs CharacterInit
 * first, because that fills the sprite list, the bounds and the child references that every later
 * step reads. FixedUpdateFrame is not a Unity message, so a caller must invoke it on each fixed
 * step to animate the aura. Direction is shared state: nextDirection is the input to the
 * parameterless SetCharDirection, and _currDirection records the result.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

//CHARACTER SCRIPT USED FOR EVERY CHARACTER THAT IS BEING PLAYED DURING THE GAME
//BUT THE REAL SCRIPT IS CharacterScript.cs
public class CharacterGenericScript : MonoBehaviour
{
	public GameObject lumPrefab;
	public Bounds lumBounds;
	public MeshRenderer lumBodyRenderer;
	public MeshRenderer LumHeadRenderer;
	public Vector3 initCharacterPos;
	public AnimationEnum CurAnimation{get;set;}
	public Material	BlackMaterial,WhiteMaterial;

	//Glow in Lum's body aura
	public float MaxGlowScale,MinGlowScale;
	public float curGlowScale;
	public DirectionEnum nextDirection;
	public float DegreesPerSegment;
	public float RadialScale;
	public float CurAngleIncrease;
	public LineRenderer LumAuraRenderer;
	public float AuraSecondsToMax;
	void Awake()
	{
		// This must run before RelocateBounds, which reads lumBounds, lumPrefab,
		// boundsCenterObject and LumGlow, all of which are assigned here.
		CharacterInit();
		
		// Midpoint of the glow range, so the sine in UpdateAura swings between the two limits;
		// with Min 1 and Max 3 this gives (3 - 1) / 2 + 1 = 2.
		_midGlowScale = (MaxGlowScale - MinGlowScale) / 2.0f + MinGlowScale;
		
		//When spawned, relocate to ground
		RelocateBounds(lumBounds,lumPrefab);
	}
	
	void Start()
	{
		// Index 0 is the body sprite, and SetCharDirection gives it an x scale of -1 only for
		// Left; any other value reads as Right.
		_currDirection = _lumSpriteList[0].scale.x == -1.0f ? DirectionEnum.Left : DirectionEnum.Right;
	}
	
	public DirectionEnum CurDirection
	{
		// In a survival stage, while the character is inside an enemy, the enemy's direction is
		// reported instead of the character's own.
		get{
			if(Accessor.StageManagerScript.curStageType == StageTypeEnum.SurvivalStage
				&& Accessor.CharacterScript.IsInEnemy) //In survival stage, check direction by enemy
			{
				return Accessor.CharacterScript._curParentEnemy.direction;
			}
			
			return _currDirection;
		}
	}
	
	public Transform shieldBound;
	
	/// <summary>
	/// The order is positional and SetCharacterType relies on it: body, body shine, eyes, head,
	/// head shine, then LumEyes as the sixth entry.
	/// </summary>
	List<tk2dSprite> _lumSpriteList;
	public GameObject LumGlow;
	
	public tk2dSprite lumGlowSprite;
	
	public tk2dSprite LumEyes,LumFeverGlow,LumFeverRing,LumFeverGlowSmall,LumFeverGlowAdd;
	public float GlowYAxisPosDivideBy;
	public DirectionEnum _currDirection;
	public string WalkAnimationString;
	
	/// <summary>
	/// Aura phase in degrees, kept in the range 0 to 360 by UpdateAura.
	/// </summary>
	float _degree;
	void CharacterInit()
	{
		lumPrefab = transform.FindChild("mon_lum").gameObject;
		// Renderer bounds are a world-space box taken once here; RelocateBounds and
		// RelocateExplodeParticles later use this snapshot, not the live bounds.
		lumBounds = transform.FindChild("mon_lum").FindChild("mon_lum_body_carrier").GetChild(0).GetComponent<MeshRenderer>().bounds;
		lumBodyRenderer = transform.FindChild("mon_lum").FindChild("mon_lum_body_carrier").GetChild(0).GetComponent<MeshRenderer>();
		LumHeadRenderer = transform.FindChild("mon_lum").FindChild("mon_lum_head_carrier").GetChild(0).GetComponent<MeshRenderer>();
		center = lumPrefab.transform.FindChild("Center");
		
		shieldBound = transform.FindChild("ShieldBound");
		
		_lumSpriteList = new List<tk2dSprite>();
		
		Utilities.AddAnimationClips(ref lumPrefab,lumPrefab.name);
		
		
		_lumSpriteList.Add(lumPrefab.transform.FindChild("mon_lum_body_carrier").FindChild("mon_lum_body").GetComponent<tk2dSprite>());
		_lumSpriteList.Add(lumPrefab.transform.FindChild("mon_lum_body_carrier").FindChild("mon_lum_body_shine").GetComponent<tk2dSprite>());
		_lumSpriteList.Add(lumPrefab.transform.FindChild("mon_lum_eyes_carrier").GetChild(0).GetComponent<tk2dSprite>());
		
		if(lumPrefab.transform.FindChild("mon_lum_eyes_carrier").GetChild(0).GetChild(0) != null)
		{
			LumEyes = lumPrefab.transform.FindChild("mon_lum_eyes_carrier").GetChild(0).GetChild(0).GetComponent<tk2dSprite>();
		}
		
		_lumSpriteList.Add(lumPrefab.transform.FindChild("mon_lum_head_carrier").FindChild("mon_lum_head").GetComponent<tk2dSprite>());
		_lumSpriteList.Add(lumPrefab.transform.FindChild("mon_lum_head_carrier").FindChild("mon_lum_head_shine").GetComponent<tk2dSprite>());
		// LumEyes makes the list six long, which is what lets SetCharacterType set the fever
		// sprite and the eye position.
		_lumSpriteList.Add(LumEyes);
		
		
		SetCharacterType(_lumSpriteList);
		
		// Only the z of this start position is used later, by MoveLumBack, to restore depth.
		initCharacterPos = this.transform.position;
		boundsCenterObject = this.transform.FindChild("lumBoundsCenter").gameObject;
		LumGlow = this.transform.FindChild("lumGlow").gameObject;
		
		lumGlowSprite = LumGlow.GetComponent<tk2dSprite>();
		LumFeverGlow = transform.FindChild("feverGlow_big").GetComponent<tk2dSprite>();
		LumFeverGlowSmall = transform.FindChild("feverGlow_small").GetComponent<tk2dSprite>();
		LumFeverGlowAdd = transform.FindChild("feverGlow_add").GetComponent<tk2dSprite>();
		
		LumFeverRing = LumFeverGlow.transform.GetChild(0).GetComponent<tk2dSprite>();
		
		LumAuraRenderer = boundsCenterObject.GetComponent<LineRenderer>();
	}
	
	public void SetCharacterType(List<tk2dSprite> spriteList, string typeString = "")
	{
		string lumTypeString;
		
		// An empty argument falls back to the lum type currently stored for the user.
		if(typeString == string.Empty)
		{
			lumTypeString = Accessor.UserScript.lumTypeString;
		}
		else
		{
			lumTypeString = typeString;
		}
		
		LumXMLAttributes lum = LumXMLParser.GetLum (lumTypeString);
		
		lumTypeString = lumTypeString.Replace(" ","_");
		lumTypeString = lumTypeString.ToLower();
		
		// Each part's sprite name is the prefix plus the part's extension, or plus the title when
		// the extension is empty; for example, a bodySprite of "blue" resolves to "l_body_blue".
		SetSprite(spriteList[0],"l_body_",lum.bodySprite,lum.title); //Body
		
		SetSprite(spriteList[1],"l_bodyshine_",lum.bodyShineSprite,lum.title); //Body Shine
		
		SetSprite(spriteList[2],"l_eyes_",lum.eyesSprite,lum.title); //Eyes

		
		SetSprite(spriteList[3],"l_head_",lum.headSprite,lum.title); //Head
		SetSprite(spriteList[4],"l_headshine_",lum.headShineSprite,lum.title); //Head Shine
		
		
		//Set Glow (Shadow for NORMAL stage)
		if(spriteList.Count == 6)
		{
			SetSprite(spriteList[5],"l_fever_",lum.eyesGlowSprite,lum.title);
			
			Vector3 pos = new Vector3(lum.xEye,lum.yEye,spriteList[5].transform.localPosition.z);
			spriteList[5].transform.localPosition = pos;
			_initFeverPos = pos;
			
			// The x and y of the world rotation are kept, while z is replaced by the lum's zEye
			// angle and the result is applied as the local rotation.
			Vector3 rot = spriteList[5].transform.rotation.eulerAngles;
			spriteList[5].transform.localRotation = Quaternion.Euler(rot.x,rot.y,lum.zEye);
		}
	}
	
	void SetSprite(tk2dSprite sprite, string partString, string spriteExtensionString, string lumTypeString)
	{
		// The value "none" hides the part completely. Any other value shows the part and looks up
		// its sprite id by the built name.
		if(spriteExtensionString == "none")
		{
			sprite.gameObject.SetActive(false);
		}
		else
		{
			sprite.gameObject.SetActive(true);
			
			if(spriteExtensionString != string.Empty)
			{
				partString += spriteExtensionString;
			}
			else
			{
				partString += lumTypeString;
			}
			
			sprite.spriteId = sprite.GetSpriteIdByName(partString);
		}
	}
	

	/// <summary>
	/// Stays at zero until SetCharacterType has run with a six-entry list.
	/// </summary>
	Vector3 _initFeverPos;
	
	public Transform center;
	public GameObject	boundsCenterObject;
	public void InitNewGame()
	{
		// Both walk clips are set to half speed, then the type is reapplied so a changed user lum
		// type takes effect in the new game.
		lumPrefab.animation["walk"].normalizedSpeed = 0.5f;
		lumPrefab.animation["walk_mirror"].normalizedSpeed = 0.5f;
		
		SetCharacterType(_lumSpriteList);
	}
	
	public void FixedUpdateFrame()
	{
		UpdateAura();
	}
	
	public void SetCharAnimation(string animationName, WrapMode wrapmode, AnimationEnum curAnimation)
	{
		// The wrap mode is set before Play so that the new clip starts with it, and CurAnimation
		// records which enum state was requested.
		lumPrefab.animation.wrapMode = wrapmode;
		lumPrefab.animation.Play(animationName);
		CurAnimation = curAnimation;
	}
	
	/**
	surivival stage use character generic
	so need to do jumps
	*/
	public float GetDistanceFromBounds(DirectionEnum direction)
	{
		float dist = 0.0f;
		// For Right, the character's x is subtracted from the left bound's x; with the bound at
		// -10 and the character at -4 the result is -6. Left uses the character's x minus the
		// right bound's x.
		if(direction == DirectionEnum.Right)
		{
			dist = Accessor.GroundLeftBound.transform.position.x - this.transform.position.x;
		}
		else
		{
			dist = this.transform.position.x - Accessor.GroundRightBound.transform.position.x;
		}
		return dist;
	}
		
	public DirectionEnum CheckIfCharacterOnTheEdge()
	{
		// The same differences are compared with the enemy manager's minimum distance. The left
		// test runs first, so it wins when both hold, and None means neither is under the limit.
		if(Accessor.GroundLeftBound.transform.position.x - this.transform.position.x < Accessor.EnemyManagerScript.minDistanceFromBounds)
		{	//Touch the left bounds
			return DirectionEnum.Left;
		}
		else if(this.transform.position.x - Accessor.GroundRightBound.transform.position.x < Accessor.EnemyManagerScript.minDistanceFromBounds)
		{	//Touch the right bounds
			return DirectionEnum.Right;
		}
		return DirectionEnum.None;
	}
	
	public void RelocateBounds(Bounds bounds, GameObject boundObject)
	{
		// bounds.min.x plus extents.x is the centre x of the box, and subtracting the object's
		// world x turns it into a local offset; with min.x 2, extents 1 and the object at 2.5 the
		// offset is 0.5.
		boundsCenterObject.transform.localPosition = new Vector3(bounds.min.x - boundObject.transform.position.x + bounds.extents.x,0,0);
		RelocateGlow(bounds,boundObject);
	}
	
	public void RelocateGlow(Bounds bounds, GameObject boundObject)
	{
		// The glow's y sits at the bottom of the bounds plus the height divided by
		// GlowYAxisPosDivideBy; a height of 4 divided by 4 puts it 1 unit above the bottom. Its z
		// is kept.
		Vector3 pos = new Vector3(bounds.min.x - boundObject.transform.position.x + bounds.extents.x,bounds.min.y - boundObject.transform.position.y + bounds.size.y / GlowYAxisPosDivideBy,LumGlow.transform.localPosition.z);
		LumGlow.transform.localPosition = pos;
	}
	
	public void SetCharDirection(DirectionEnum direction)
	{
		nextDirection = direction;
		SetCharDirection();
	}

	public void ReverseCharDirection()
	{
		// Any value other than Left, None included, turns the character Left.
		if(_currDirection == DirectionEnum.Left) SetCharDirection(DirectionEnum.Right);
		else SetCharDirection(DirectionEnum.Left);
	}

	public void SetCharDirection()
	{
		// Left flips every sprite with an x scale of -1, mirrors the eyes' x about zero and uses
		// the "walk" clip. Every other value counts as Right and uses "walk_mirror".
		if(nextDirection == DirectionEnum.Left) //Going Left
		{
			_currDirection = DirectionEnum.Left;
			WalkAnimationString = "walk";
			
			Vector3 pos = LumEyes.transform.localPosition;
			pos.x = _initFeverPos.x * (-1);
			LumEyes.transform.localPosition = pos;
			
			foreach(tk2dSprite item in _lumSpriteList)
			{
				item.scale = new Vector3(-1,1,1);
			}
		}
		else
		{ //Going Right
			_currDirection = DirectionEnum.Right;
			WalkAnimationString = "walk_mirror";
			
			Vector3 pos = LumEyes.transform.localPosition;
			pos.x = _initFeverPos.x;
			LumEyes.transform.localPosition = pos;
			
			foreach(tk2dSprite item in _lumSpriteList)
			{
				item.scale = new Vector3(1,1,1);
			}
		}
		// The Animation component is enabled first, so every direction change also starts the
		// looping walk.
		lumPrefab.animation.enabled = true;
		SetCharAnimation(WalkAnimationString, WrapMode.Loop, AnimationEnum.Walk);
	}
	
	public void MoveLumInFrontOfUIFadeLayer()
	{
		bool isInEnterable = false;
		IEnterable curEnterable = null;
		// Only NORMAL and boss stages check for an enterable. In other stage types the character
		// itself is moved.
		if(Accessor.StageManagerScript.curStageType == StageTypeEnum.NORMAL)
		{
			isInEnterable = Accessor.CharacterScript.IsInEnemy;
			curEnterable = Accessor.CharacterScript.GetCurEnterable();
		}
		else if(Accessor.StageManagerScript.curStageType == StageTypeEnum.BossStage)
		{
			isInEnterable = Accessor.BossStageMainManagerScript.curCharacterBossScript.isInEnterable;
			curEnterable = Accessor.BossStageMainManagerScript.curCharacterBossScript.GetCurEnterable();
		}
		
		if(!isInEnterable)
		{
			Vector3 pos = this.transform.position;
			// The z is saved only in this branch, and MoveLumBack(false) restores it; if that call
			// comes without a prior save here, the default zero is used.
			_prevPos = pos;
			pos.z = Accessor.UIFader.transform.position.z + 5.0f;
			this.transform.position = pos;
		}
		else
		{
			// While inside an enterable, the enterable is moved in depth instead of the character.
			Vector3 pos = curEnterable.GetTransform().transform.position;
			pos.z = Accessor.UIFader.transform.position.z + 0.2f;
			curEnterable.GetTransform().transform.position = pos;
		}
	}
	
	Vector3 _prevPos;
	public void MoveLumBack(bool toInitPos = true)
	{
		bool isInEnterable = false;
		IEnterable curEnterable = null;
		Vector3 parentPos = Vector3.zero;
		
		if(Accessor.StageManagerScript.curStageType == StageTypeEnum.NORMAL)
		{
			isInEnterable = Accessor.CharacterScript.IsInEnemy;
			curEnterable = Accessor.CharacterScript.GetCurEnterable();
		}
		else if(Accessor.StageManagerScript.curStageType == StageTypeEnum.BossStage)
		{
			isInEnterable = Accessor.BossStageMainManagerScript.curCharacterBossScript.isInEnterable;
			curEnterable = Accessor.BossStageMainManagerScript.curCharacterBossScript.GetCurEnterable();
		}
		
		if(!isInEnterable)
		{
			Vector3 pos = this.transform.position;
			
			// True restores the depth recorded at init; false restores the depth saved by the last
			// move in front of the fade layer.
			if(toInitPos)
				pos.z = initCharacterPos.z;
			else
				pos.z = _prevPos.z;
			
			this.transform.position = pos;
		}
		else
		{
			Vector3 pos = curEnterable.GetTransform().transform.position;
			pos.z = initCharacterPos.z;
			curEnterable.GetTransform().position = pos;
		}
	}
	
	float _midGlowScale;
	
	void UpdateAura()
	{
		// The phase advances 360 / AuraSecondsToMax degrees per second; with 2 seconds and a 0.02
		// step it gains 3.6 degrees, so one full pulse takes 2 seconds.
		_degree += Time.fixedDeltaTime * 360.0f / AuraSecondsToMax;
		_degree = _degree % 360.0f;
		curGlowScale = _midGlowScale + ((MaxGlowScale - MinGlowScale) / 2.0f) * Mathf.Sin (Mathf.Deg2Rad * _degree);
		
		// The z scale is kept 0.001 larger than x and y.
		LumGlow.transform.localScale = new Vector3(curGlowScale,curGlowScale,curGlowScale + 0.001f);
	}
	
	public Vector3 RelocateExplodeParticles(IEnterable prevEnterable = null)
	{
		// Half the height of the previous enterable's body, or half the height of the lum's
		// snapshot bounds when none is given.
		float height = prevEnterable != null? prevEnterable.GetBodyRenderer().bounds.extents.y :  lumBounds.extents.y;
		Vector3 pos = this.transform.position;
		
		// The two-argument constructor sets z to 0, so the returned point lies on the z = 0 plane.
		return new Vector3(pos.x,pos.y + height);
	}
	
	public void SetJumpLine(IEnterable enterable, IEnterable _curParentEnterable)
	{
		// Line widths come from body heights, and the endpoints are body centres (min plus
		// extents). The start is the parent enterable when there is one, otherwise the lum's own
		// body.
		float to = enterable.GetBodyRenderer().bounds.size.y;
		float from;
		
		Vector3 toSetFrom;
		Vector3 toSetTo = enterable.GetBodyRenderer().bounds.min + enterable.GetBodyRenderer().bounds.extents;
		
		if(_curParentEnterable != null)
		{
			from = _curParentEnterable.GetBodyRenderer().bounds.size.y;
			toSetFrom = _curParentEnterable.GetBodyRenderer().bounds.min + _curParentEnterable.GetBodyRenderer().bounds.extents;
		}
		else
		{
			from = lumBodyRenderer.bounds.size.y;
			toSetFrom = lumBodyRenderer.bounds.min + lumBodyRenderer.bounds.extents;
		}
		
		Accessor.JumpLineScript.SetWidth(from,to);
		Accessor.JumpLineScript.SetPositionsAndColor(toSetFrom,toSetTo);
		
		// The fader is invoked only after the widths and positions are set.
		Accessor.JumpLineScript.InvokeFader();
	}
		
	public void SetJumpLine(Vector3 to)
	{
		float from;
		float toWidth;
		
		// With a bare target point there is no target body, so both ends take the lum's own body
		// height as their width.
		from = toWidth = lumBodyRenderer.bounds.size.y;
		
		Vector3 toSetFrom = lumBodyRenderer.bounds.min + lumBodyRenderer.bounds.extents;
		
		Accessor.JumpLineScript.SetWidth(from,toWidth);
		Accessor.JumpLineScript.SetPositionsAndColor(toSetFrom,to);
		
		Accessor.JumpLineScript.InvokeFader();
	}
}
