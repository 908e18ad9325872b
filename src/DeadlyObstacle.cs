/*
 * Runs a hazard that either kills the player or is destroyed by it. Awake caches the obstacle's
 * components into a shared ObstacleInfo. SetupSkin then swaps its sprites to the level skin and,
 * when the moon is out, turns it into a night variant. For floor spikes, the night variant is
 * chosen by raycasting for adjacent spikes, and each spike's role is settled over several frames
 * by coroutines that read the left neighbour's ClusterPosition and Night. OnTriggerEnter2D reports
 * hits to the player through OnHitObstacle, and KillObstacle, DetachHead and PlayDeathAnimation
 * carry out the visible result.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DeadlyObstacle : MonoBehaviour
{
	/// <summary>
	/// Inspector-set kind of hazard. Awake copies it into _obstacleInfo.Death, which night
	/// conversion may later replace, while this field keeps the original value.
	/// </summary>
	[SerializeField]
	private DeathType _deathType;

	[SerializeField]
	private GameObject _doubleRightTrash;

	[SerializeField]
	private GameObject _pointCollider;

	[SerializeField]
	private GameObject _overlay;

	/// <summary>
	/// Marks the obstacle whose renderer, collider and point trigger SetupSkin hides on the
	/// ExplosionBay skin and re-enables on any other skin.
	/// </summary>
	[SerializeField]
	private bool _firstSpike;

	/// <summary>
	/// Bounds for Pop: the x force is drawn between -50 and -75, pushing left, and the y force
	/// between 1200 and 1500.
	/// </summary>
	private float minYForce = 1200f;

	private float minXForce = 50f;

	private float maxXForce = 75f;

	private float maxYForce = 1500f;

	/// <summary>
	/// Maps the original death type to the cause-of-death label used by DetermineCauseOfDeath. A
	/// type with no entry, such as DoNothing, makes that lookup throw KeyNotFoundException.
	/// </summary>
	private Dictionary<DeathType, string> _deathDict = new Dictionary<DeathType, string>{
	{
		DeathType.KillFloor,
		"Spike_Floor"
	},
	{
		DeathType.KillCeiling,
		"Spike_Ceiling"
	},
	{
		DeathType.KillLeft,
		"Spike_Side"
	},
	{
		DeathType.KillNightFloor,
		"Zombie_Arm_Floor"
	},
	{
		DeathType.KillNightCeiling,
		"Zombie_Arm_Ceiling"
	},
	{
		DeathType.KillNightDoubleRight,
		"Zombie_Torso"
	},
	{
		DeathType.Missile,
		"Missile"
	},
	{
		DeathType.KillNightDoubleLeft,
		"Zombie_Torso_Invisible_Half"
	}
};

	/// <summary>
	/// Built in Awake to hold only the Spikes layer bit, so CloseSpike's raycast reports spikes
	/// only.
	/// </summary>
	private LayerMask _spikes;

	private Transform _transform;

	/// <summary>
	/// Role in a horizontal row of touching spikes. Neighbours read it one frame after
	/// DetermineSprite sets it.
	/// </summary>
	private SpikeClusterPosition _clusterPosition;

	private tk2dSprite _sprite;

	private tk2dSpriteAnimator _anim;

	/// <summary>
	/// Adjacent spikes found by CloseSpike, or null when no spike is within reach on that side.
	/// Right can also be set from outside, and a DoubleLeft half plays its death clips on that
	/// partner.
	/// </summary>
	private DeadlyObstacle _left;

	private DeadlyObstacle _right;

	private PointAwarder _pAward;

	private Color _spikeColor;

	/// <summary>
	/// Shared by reference: night conversion rewrites its Night, Death and Obstacle fields, and the
	/// public properties read from it.
	/// </summary>
	private ObstacleInfo _obstacleInfo = new ObstacleInfo();

	private LevelSpawnInfo _spawnInfo;

	/// <summary>
	/// Non-local player that hit this obstacle while running; KillObstacle asks it to drop off.
	/// </summary>
	private GhostPlayer _killedGhost;

	public SpikeClusterPosition ClusterPosition
	{
		get
		{
			return _clusterPosition;
		}
	}

	/// <summary>
	/// Stays None until night conversion picks a role; WaitForNeighborZType polls this value on the
	/// left neighbour.
	/// </summary>
	public NightType Night
	{
		get
		{
			return _obstacleInfo.Night;
		}
	}

	public tk2dSprite ObstacleSprite
	{
		get
		{
			return _sprite;
		}
		set
		{
			_sprite = value;
		}
	}

	public tk2dSpriteAnimator Anim
	{
		get
		{
			return _anim;
		}
		set
		{
			_anim = value;
		}
	}

	public PointAwarder PAward
	{
		get
		{
			return _pAward;
		}
	}

	public Transform ObstacleTransform
	{
		get
		{
			return _transform;
		}
	}

	/// <summary>
	/// Unlike _deathType, this reports the death type after any night conversion.
	/// </summary>
	public DeathType ObstacleDeathType
	{
		get
		{
			return _obstacleInfo.Death;
		}
	}

	public bool FirstSpike
	{
		get
		{
			return _firstSpike;
		}
	}

	public DeadlyObstacle Right
	{
		get
		{
			return _right;
		}
		set
		{
			_right = value;
		}
	}

	public ObstacleInfo Info
	{
		get
		{
			return _obstacleInfo;
		}
	}

	private void Awake()
	{
		_transform = transform;
		_pAward = GetComponentInChildren<PointAwarder>();
		_anim = GetComponent<tk2dSpriteAnimator>();
		// The mask starts empty, so after this it holds only the Spikes layer.
		_spikes.value |= 1 << LayerMask.NameToLayer("Spikes");
		_sprite = GetComponent<tk2dSprite>();
		_obstacleInfo.Death = _deathType;
		_obstacleInfo.PointAward = _pAward;
		_obstacleInfo.Animator = _anim;
		_obstacleInfo.Sprite = _sprite;
		_obstacleInfo.Trans = _transform;
	}

	public void SetupSkin(LevelSpawnInfo spawnInfo)
	{
		// Only the first spike toggles its own parts. On ExplosionBay it returns early, so that
		// spike gets no skin swap or night conversion.
		if (_firstSpike)
		{
			if (spawnInfo.CurrentSkin == Enums.LevelSkinType.ExplosionBay)
			{
				GetComponent<Renderer>().enabled = false;
				GetComponent<Collider2D>().enabled = false;
				_pointCollider.SetActive(false);
				return;
			}
			GetComponent<Renderer>().enabled = true;
			GetComponent<Collider2D>().enabled = true;
			_pointCollider.SetActive(true);
		}
		_spawnInfo = spawnInfo;
		// Re-resolves the current sprite's name in the skin's collection, so each skin must
		// contain sprites with the same names.
		if (_sprite != null && spawnInfo.SpriteCollection != null)
		{
			string spriteName = _sprite.CurrentSprite.name;
			_sprite.SetSprite(spawnInfo.SpriteCollection, spriteName);
		}
		// The animator library is swapped only when a sprite collection is given. The current clip
		// is restarted only when an Animation component is also present.
		if (_anim != null && spawnInfo.SpriteCollection != null)
		{
			_anim.Library = spawnInfo.Library;
			if (_anim.GetComponent<Animation>() != null)
			{
				string clipName = _anim.CurrentClip.name;
				_anim.Play(clipName);
			}
		}
		if (spawnInfo.MoonIsOut)
		{
			BecomeNightSprites();
		}
	}

	/// <summary>
	/// Only floor, ceiling and missile types change at night. Ceiling spikes always become Single,
	/// missiles just play the night idle clip, and floor spikes go through neighbour detection.
	/// </summary>
	private void BecomeNightSprites()
	{
		if (_deathType == DeathType.KillFloor || _deathType == DeathType.KillCeiling || _deathType == DeathType.Missile)
		{
			if (_deathType == DeathType.KillCeiling)
			{
				_obstacleInfo.Night = NightType.Single;
				SpikeToNightSprite(_obstacleInfo, "Night/Spike/Idle");
			}
			else if (_deathType == DeathType.Missile)
			{
				_anim.Play("Night/Spike/Idle");
			}
			else
			{
				DetermineSprite();
			}
		}
	}

	/// <summary>
	/// Reads the Night value already set on the info, then rewrites its obstacle and death types
	/// and shows the matching sprite and overlay. It also moves the object to z -0.1. For Single, a
	/// floor spike becomes KillNightFloor and anything else becomes KillNightCeiling. A DoubleLeft
	/// half only hides its renderer and returns, so idleAnimation is never used for it.
	/// </summary>
	private void SpikeToNightSprite(ObstacleInfo obstacle, string idleAnimation)
	{
		switch (obstacle.Night)
		{
		case NightType.Single:
			obstacle.Obstacle = ObstacleType.NightSpikeFloor;
			if (obstacle.Death == DeathType.KillFloor)
			{
				obstacle.Death = DeathType.KillNightFloor;
			}
			else
			{
				obstacle.Death = DeathType.KillNightCeiling;
			}
			_sprite.SetSprite("Night/Spike/01");
			break;
		case NightType.DoubleRight:
			obstacle.Obstacle = ObstacleType.NightDoubleRight;
			obstacle.Death = DeathType.KillNightDoubleRight;
			_sprite.SetSprite("Night/DoubleRight/01");
			break;
		case NightType.DoubleLeft:
			obstacle.Obstacle = ObstacleType.NightDoubleLeft;
			obstacle.Death = DeathType.KillNightDoubleLeft;
			GetComponent<Renderer>().enabled = false;
			return;
		}
		_sprite.color = Color.white;
		_overlay.SetActive(true);
		_overlay.GetComponent<tk2dSprite>().SetSprite(_sprite.Collection, "Night/Overlay");
		Vector3 localPosition = transform.localPosition;
		transform.localPosition = new Vector3(localPosition.x, localPosition.y, -0.1f);
		// Random.value gives a delay from 0 to 1 second, so the idle clips of several spikes start
		// at different times.
		StartCoroutine(OffsetAndPlayIdleAnimation(Random.value, idleAnimation));
	}

	/// <summary>
	/// Classifies this floor spike by its neighbours. An alone spike becomes Single, and a spike
	/// with only a right neighbour becomes the DoubleLeft half. Middle and right-end spikes defer
	/// to WhoAreMyNeighbours. For example, a row of three gives LeftEnd, Middle, RightEnd.
	/// </summary>
	private void DetermineSprite()
	{
		_left = CloseSpike(-Vector2.right);
		_right = CloseSpike(Vector2.right);
		if (_left == null && _right == null)
		{
			_clusterPosition = SpikeClusterPosition.Alone;
			_obstacleInfo.Night = NightType.Single;
			SpikeToNightSprite(_obstacleInfo, "Night/Spike/Idle");
		}
		else if (_left == null && _right != null)
		{
			_clusterPosition = SpikeClusterPosition.LeftEnd;
			_obstacleInfo.Night = NightType.DoubleLeft;
			SpikeToNightSprite(_obstacleInfo, string.Empty);
		}
		else if (_left != null && _right != null)
		{
			_clusterPosition = SpikeClusterPosition.Middle;
			StartCoroutine(WhoAreMyNeighbours());
		}
		else if (_left != null && _right == null)
		{
			_clusterPosition = SpikeClusterPosition.RightEnd;
			StartCoroutine(WhoAreMyNeighbours());
		}
	}

	/// <summary>
	/// Waits one frame so every spike in the row has run DetermineSprite and set its
	/// ClusterPosition. If the left neighbour is a LeftEnd, this spike pairs with it as
	/// DoubleRight. If the left neighbour is a Middle, the choice waits for that neighbour's role.
	/// Any other left position leaves Night at None.
	/// </summary>
	private IEnumerator WhoAreMyNeighbours()
	{
		yield return null;
		if (_clusterPosition == SpikeClusterPosition.Middle)
		{
			if (_left.ClusterPosition == SpikeClusterPosition.LeftEnd)
			{
				_obstacleInfo.Night = NightType.DoubleRight;
				SpikeToNightSprite(_obstacleInfo, "Night/DoubleRight/Idle");
			}
			else if (_left.ClusterPosition == SpikeClusterPosition.Middle)
			{
				StartCoroutine(WaitForNeighborZType());
			}
		}
		else if (_clusterPosition == SpikeClusterPosition.RightEnd)
		{
			if (_left.ClusterPosition == SpikeClusterPosition.LeftEnd)
			{
				_obstacleInfo.Night = NightType.DoubleRight;
				SpikeToNightSprite(_obstacleInfo, "Night/DoubleRight/Idle");
			}
			else if (_left.ClusterPosition == SpikeClusterPosition.Middle)
			{
				StartCoroutine(WaitForNeighborZType());
			}
		}
	}

	/// <summary>
	/// Polls every frame until the left neighbour has a role, then alternates pairs along the row.
	/// Trace for four spikes: DoubleLeft, DoubleRight, DoubleLeft, DoubleRight. Trace for three:
	/// DoubleLeft, DoubleRight, then Single at the right end, because it has no partner. If the
	/// left neighbour never gets a role, this keeps waiting.
	/// </summary>
	private IEnumerator WaitForNeighborZType()
	{
		while (_left.Night == NightType.None)
		{
			yield return null;
		}
		if (_left.Night == NightType.DoubleRight)
		{
			if (_clusterPosition == SpikeClusterPosition.Middle)
			{
				_obstacleInfo.Night = NightType.DoubleLeft;
				SpikeToNightSprite(_obstacleInfo, string.Empty);
			}
			else if (_clusterPosition == SpikeClusterPosition.RightEnd)
			{
				_obstacleInfo.Night = NightType.Single;
				SpikeToNightSprite(_obstacleInfo, "Night/Spike/Idle");
			}
		}
		else if (_left.Night == NightType.DoubleLeft)
		{
			_obstacleInfo.Night = NightType.DoubleRight;
			SpikeToNightSprite(_obstacleInfo, "Night/DoubleRight/Idle");
		}
	}

	/// <summary>
	/// Casts a ray up to 2 units long, starting half a unit to the given side of centre and 0.1 up.
	/// A hit counts only if it lies within 1.01 units horizontally of this spike. Example: a hit at
	/// x+1.0 is accepted, one at x+1.5 is not. With no hit the point is zero, so the distance is
	/// this spike's own |x|, and the null-transform check then returns null.
	/// </summary>
	private DeadlyObstacle CloseSpike(Vector2 direction)
	{
		float x = _transform.position.x;
		Vector2 origin = new Vector2(_transform.position.x + direction.x * 0.5f, _transform.position.y + 0.1f);
		RaycastHit2D hit = Physics2D.Raycast(origin, direction, 2f, _spikes.value);
		float distance = Mathf.Abs(hit.point.x - x);
		if (distance > 1.01f)
		{
			return null;
		}
		if (hit.transform == null || hit.transform.gameObject == null)
		{
			return null;
		}
		return hit.transform.gameObject.GetComponent<DeadlyObstacle>();
	}

	private IEnumerator OffsetAndPlayIdleAnimation(float offset, string animation)
	{
		yield return new WaitForSeconds(offset);
		_anim.Play(animation);
	}

	/// <summary>
	/// Ignores DoNothing obstacles and colliders without a Player. Outside replay playback, the
	/// trigger is switched off at the first contact, even when the invulnerability check below then
	/// lets the player pass. A jump-up invulnerable runner passes floor-type hazards but still hits
	/// ceilings and missiles. Otherwise a local player's point trigger is disabled, other player
	/// types are remembered as the ghost, and OnHitObstacle is invoked.
	/// </summary>
	public virtual void OnTriggerEnter2D(Collider2D other)
	{
		if (_deathType == DeathType.DoNothing)
		{
			return;
		}
		Player player = other.GetComponent<Player>();
		if (player == null)
		{
			return;
		}
		if (ReplayManager.Instance.Mode != ReplayMode.Play)
		{
			GetComponent<Collider2D>().enabled = false;
		}
		if (player.CurrentPlayerState == Enums.PlayerState.Running)
		{
			if (player.JumpUpInvulnerable() && ObstacleDeathType != DeathType.KillCeiling && ObstacleDeathType != DeathType.KillNightCeiling && ObstacleDeathType != DeathType.Missile)
			{
				return;
			}
			if (player.Type == PlayerType.Local)
			{
				_pointCollider.GetComponent<Collider2D>().enabled = false;
			}
			else
			{
				_killedGhost = other.GetComponent<GhostPlayer>();
			}
			if (player.OnHitObstacle != null)
			{
				player.OnHitObstacle(this);
			}
		}
		else if (player.CurrentPlayerState == Enums.PlayerState.Dead)
		{
			HandlePlayerFallingBackOnObstacle(player);
		}
	}

	/// <summary>
	/// Checks the possibly night-converted death type, so only a day floor spike calls
	/// OnHitObstacle here. Other types play their land-on or death clip instead.
	/// </summary>
	private void HandlePlayerFallingBackOnObstacle(Player player)
	{
		if (_obstacleInfo.Death == DeathType.KillFloor)
		{
			player.OnHitObstacle(this);
		}
		else
		{
			PlayDeathAnimation(true);
		}
	}

	/// <summary>
	/// Spawns the trash prefab at the obstacle's position. For Single and DoubleRight roles it gets
	/// the skin's trash sprite; other roles keep the prefab's sprite.
	/// </summary>
	public GameObject DetachHead()
	{
		GameObject head = (GameObject)Instantiate(_doubleRightTrash, transform.position, Quaternion.identity);
		switch (Night)
		{
		case NightType.Single:
			head.GetComponent<tk2dSprite>().SetSprite(_spawnInfo.SpriteCollection, "Night/Spike/Trash");
			break;
		case NightType.DoubleRight:
			head.GetComponent<tk2dSprite>().SetSprite(_spawnInfo.SpriteCollection, "Night/DoubleRight/Trash");
			break;
		}
		return head;
	}

	/// <summary>
	/// Disables both triggers first, so a DoubleLeft half just goes inert and returns. Missiles
	/// stop, turn kinematic and explode in place. Day obstacles get a new Rigidbody2D and are
	/// popped. Night spikes play a Keep clip and, unless chopHeadOff is false, fling a detached
	/// head. A remembered ghost is then told to drop off.
	/// </summary>
	public void KillObstacle(Player player, bool chopHeadOff = true)
	{
		GetComponent<Collider2D>().enabled = false;
		_pointCollider.GetComponent<Collider2D>().enabled = false;
		if (Night == NightType.DoubleLeft)
		{
			return;
		}
		SoundManager.Instance.Play(player.KillObstacle);
		if (ObstacleDeathType == DeathType.Missile)
		{
			GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 0f);
			GetComponent<Rigidbody2D>().isKinematic = true;
			_anim.Play("Explode");
			return;
		}
		if (Night == NightType.None)
		{
			Pop(gameObject.AddComponent<Rigidbody2D>());
		}
		else
		{
			if (chopHeadOff)
			{
				Pop(DetachHead().GetComponent<Rigidbody2D>());
			}
			switch (Night)
			{
			case NightType.Single:
				_anim.Play("Night/Spike/Keep");
				break;
			case NightType.DoubleRight:
				_anim.Play("Night/DoubleRight/Keep");
				break;
			}
		}
		if (_killedGhost != null)
		{
			_killedGhost.DropFromObstacle(this);
		}
	}

	/// <summary>
	/// Returns true for every role except DoubleLeft, hiding the night overlay if there is one. A
	/// DoubleLeft half returns false and has its point trigger and collider switched off instead.
	/// </summary>
	public bool BusterCanSuck()
	{
		if (Night != NightType.DoubleLeft)
		{
			if (_overlay != null)
			{
				_overlay.SetActive(false);
			}
			return true;
		}
		_pointCollider.SetActive(false);
		GetComponent<Collider2D>().enabled = false;
		return false;
	}

	/// <summary>
	/// Sets gravity scale 5 and applies one force at a point 0.7 units right of centre. Because the
	/// force is off centre, the body spins as well as flying up and to the left.
	/// </summary>
	private void Pop(Rigidbody2D body)
	{
		body.gravityScale = 5f;
		body.AddForceAtPosition(new Vector2(Random.Range(-minXForce, -maxXForce), Random.Range(minYForce, maxYForce)), new Vector2(transform.position.x + 0.7f, transform.position.y));
	}

	/// <summary>
	/// For a player not yet dead, records the root name, obstacle name and label in Player's static
	/// fields. Outside _StartPlatform, both names lose their last seven characters first. The
	/// obstacle's local x is then appended: for example, a local x of 3.5 adds "3.5".
	/// </summary>
	private void DetermineCauseOfDeath(LocalPlayer player)
	{
		if (!player.IsDead)
		{
			string causeOfDeath = _deathDict[_deathType];
			string rootName = transform.root.name;
			string obstacleName = name;
			if (rootName != "_StartPlatform")
			{
				rootName = rootName.Remove(rootName.Length - 7);
				obstacleName = obstacleName.Remove(obstacleName.Length - 7);
			}
			obstacleName += _transform.localPosition.x;
			Player.DeathComponent[0] = rootName;
			Player.DeathComponent[1] = obstacleName;
			Player.CauseOfDeath = causeOfDeath;
		}
	}

	/// <summary>
	/// Picks a clip from the night death type. The land-on clip plays when the point trigger is
	/// spent and isDead is true; otherwise the death clip plays. A DoubleLeft half plays on its
	/// Right partner's animator, so Right must be set. Day death types play nothing here.
	/// </summary>
	public void PlayDeathAnimation(bool isDead)
	{
		switch (_obstacleInfo.Death)
		{
		case DeathType.KillNightFloor:
			if (_pAward.IsSpent && isDead)
			{
				_anim.Play("Night/Spike/Floor/LandOn");
			}
			else
			{
				_anim.Play("Night/Spike/Floor/Death");
			}
			break;
		case DeathType.KillNightCeiling:
			if (_pAward.IsSpent && isDead)
			{
				_anim.Play("Night/Spike/Floor/LandOn");
			}
			else
			{
				_anim.Play("Night/Spike/Ceiling/Death");
			}
			break;
		case DeathType.KillNightDoubleRight:
			if (_pAward.IsSpent && isDead)
			{
				_anim.Play("Night/DoubleRight/LandOn");
			}
			else
			{
				_anim.Play("Night/DoubleRight/Death");
			}
			break;
		case DeathType.KillNightDoubleLeft:
			if (_pAward.IsSpent && isDead)
			{
				_right.Anim.Play("Night/DoubleLeft/LandOn");
			}
			else
			{
				_right.Anim.Play("Night/DoubleLeft/Death");
			}
			break;
		}
	}

	/// <summary>
	/// Skips one frame so a clip that was just started counts as playing. It then waits for
	/// currentAnimation to stop before playing nextAnimation.
	/// </summary>
	private IEnumerator PlayAfterAnimationEnd(string currentAnimation, string nextAnimation)
	{
		yield return null;
		while (_anim.IsPlaying(currentAnimation))
		{
			yield return null;
		}
		_anim.Play(nextAnimation);
	}
}
