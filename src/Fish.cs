/*
 * Swimming sprite that moves forward, turns by random amounts at random intervals, steers away
 * from rocks and corners, and raises OutOfBounds when it leaves the spawner's world bounds. Awake
 * fades it in, and Bind sets its group and scales speed and turning by the config multiplier for
 * bad or good fish. Rocks skip all movement. CombineFish slides another fish onto this one and
 * adds its size. FadeOut fades bad fish and rocks; a good fish instead blinks, is reported to
 * GameLogic, and then fades.
 */
using System;
using System.Collections;
using System.Linq;
using Assets.Core.HyperEngine.Scripts.Engine.Config;
using Assets.Game.Scripts.Logic;
using Assets.Scripts.Utils;
using UnityEngine;

public class Fish : MonoBehaviour {
	public const int BadFishGroup = -1;
	public const int RockGroup = -2;
	/// <summary>
	/// How many scaled forward lengths behind the fish CheckBounds tests.
	/// </summary>
	const float Buffer = 1.4f;

	[SerializeField]
	float _baseSpeed = 5;

	[SerializeField]
	float _changeDirectionMinTime = .5f;
	[SerializeField]
	float _changeDirectionMaxTime = 2;

	[SerializeField]
	float _rotationSpeed = 90;
	[SerializeField]
	float _maxRotationDegrees = 45;

	[SerializeField]
	float _combineDuration = .5f;

	[SerializeField]
	float _sizeIncreasePerMatch = .05f;

	SpriteRenderer _spriteRenderer;

	Vector3 _forward;
	Vector3 _aspiredForward;
	Vector3 _originalScale;

	/// <summary>
	/// Start replaces this value; until then no turn can be chosen.
	/// </summary>
	float _nextDirectionChangeTime = float.MaxValue;

	/// <summary>
	/// Extra rotation added every frame, set by the occasional obstacle cast in MoveForward.
	/// </summary>
	Vector3 _forcedRotation = Vector3.zero;

	public bool isRock = false;

	public int Size { get; private set; } = 1;

	public int Group { get; private set; }

	public event Action<Fish> OutOfBounds;

	/// <summary>
	/// The target is the one that moves: it tweens onto this fish, then this fish grows and the
	/// target is destroyed.
	/// </summary>
	public void CombineFish(Fish target) {
		StartCoroutine(target.MoveTo(this));
	}

	IEnumerator MoveTo(Fish fish) {
		var startingPosition = transform.position;

		yield return FastTween.Tween(0, 1, _combineDuration, (p) => {
			transform.position = Vector3.Lerp(startingPosition, fish.transform.position, p);
		}, TweenEases.EaseType.linear);

		fish.FishCombined(this);

		Destroy(gameObject);
	}

	void FishCombined(Fish fish) {
		Size += fish.Size;

		// Example: with a step of 0.05, a Size of 3 gives 1.1 times the original scale.
		transform.localScale = _originalScale * (1 + (Size - 1) * _sizeIncreasePerMatch);
	}

	public void Bind(int group, Sprite sprite = null) {
		Group = group;
		if (sprite != null) {
			_spriteRenderer.sprite = sprite;
		}

		//Assign speed depending on fish color
		FishGameConfig fishConfig = ConfigManager.GetLoadedConfig<FishGameConfig>();
		float speedMultiplier = group == BadFishGroup ? fishConfig.BadFishSpeedMultiplier : fishConfig.GoodFishSpeedMultiplier;

		// Values are multiplied in place, so each further Bind call compounds them. With the
		// defaults, a bad fish with multiplier 2 swims at 10, turns up to 90 degrees, and changes
		// direction every 0.25 to 1 s.
		_baseSpeed *= speedMultiplier;

		_maxRotationDegrees *= speedMultiplier;
		_changeDirectionMaxTime *= 1f / speedMultiplier;
		_changeDirectionMinTime *= 1f / speedMultiplier;
		_rotationSpeed *= speedMultiplier;
	}

	void Awake() {
		if (!isRock) {
			_originalScale = transform.localScale;
		} else {
			Group = RockGroup;
		}

		_spriteRenderer = GetComponent<SpriteRenderer>();

		var c = _spriteRenderer.color;
		c.a = 0;

		// Fades from transparent to opaque over the default one second.
		StartCoroutine(FadeCor(0, 1));
	}

	void Start() {
		if (isRock) return;

		_forward = transform.right;

		SetNextDirectionChangeTime();
	}

	void CheckBounds() {
		// The fish counts as out of bounds only when both points are outside: 1.4 scaled lengths
		// behind it and 1.2 ahead of it.
		if (!(MonoSingleton<FishSpawner>.instance.WorldBounds.Contains(transform.position - GetScaledForward() * Buffer) ||
			MonoSingleton<FishSpawner>.instance.WorldBounds.Contains(transform.position + GetScaledForward() * 1.2f))) {

			OutOfBounds.SafeInvoke(this, true);
		}
	}

	public Vector3 GetScaledForward() {
		return _forward * transform.localScale.x;
	}

	void OnDestroy() {
		// Drops all handlers when the object is destroyed.
		OutOfBounds = null;
	}

	void SetNextDirectionChangeTime() {
		_nextDirectionChangeTime = Time.time + UnityEngine.Random.Range(_changeDirectionMinTime, _changeDirectionMaxTime);
	}

	void Update() {
		if(isRock)
			return;

		CheckBounds();
		MoveForward();
		TryChooseRotationTarget();
	}

	void TryChooseRotationTarget() {
		if (Time.time < _nextDirectionChangeTime) {
			return;
		}

		// Turns within plus or minus _maxRotationDegrees. A new turn coroutine can overlap one
		// that is still running.
		var rotation = UnityEngine.Random.Range(-_maxRotationDegrees, _maxRotationDegrees);

		StartCoroutine(RotateTo(rotation));

		SetNextDirectionChangeTime();
	}

	IEnumerator RotateTo(float rotationAmount, float speedMultiplier = 1) {
		var startingRotation = transform.eulerAngles.z;

		// Duration is angle divided by turn speed, so 45 degrees at 90 per second takes 0.5 s.
		yield return FastTween.Tween(startingRotation, startingRotation + rotationAmount,
			Mathf.Abs(rotationAmount / (_rotationSpeed * speedMultiplier)), (r) => {

			var eulerRot = transform.eulerAngles;
			eulerRot.z = r;
			transform.eulerAngles = eulerRot;

			_forward = transform.right;

		}, TweenEases.EaseType.linear);
	}

	void MoveForward() {
		Vector3 movement = _forward * Time.deltaTime * _baseSpeed;

		Vector3 rayDir = _forward * 1.5f;
		float scale = transform.localScale.x;

		// The obstacle cast runs on about one frame in ten. Between casts, the last forced
		// rotation keeps being applied every frame.
		float rndValue = UnityEngine.Random.Range(0f, 1f);
		if (rndValue < 0.1f) {
			// A circle of radius 2, starting ahead of the fish, is cast along its forward
			// direction.
			RaycastHit2D[] hits = Physics2D.CircleCastAll(transform.position + rayDir * scale, 2, rayDir);

			if (hits != null && hits.Any(r => r.collider.tag == "Rock" || r.collider.tag == "Corner")) {
				_forcedRotation = transform.eulerAngles;
				// Turns by 300 times the delta time of the frame on which the cast ran, for as
				// long as the obstacle is detected.
				_forcedRotation.z = 300 * Time.deltaTime;

			} else {
				_forcedRotation.z = 0;
			}
		}

		// Refreshed before the forced turn is added, so this frame's movement still uses the
		// earlier direction.
		_forward = transform.right;
		transform.eulerAngles += _forcedRotation;
		transform.position += movement;
	}

	public void FadeOut() {
		// Unity's overloaded equality makes this true for a destroyed object, so calls made after
		// destruction do nothing.
		if (this == null) {
			return;
		}

		if (Group == BadFishGroup || isRock) {
			StartCoroutine(FadeCor(1, 0, .3f));
		} else {
			StartCoroutine(FishBlink());
			GameLogic.FishClearing(this);
		}
	}

	IEnumerator FishBlink() {
		int blinkAmount = 10;
		float blinkDuration = .1f;
		var baseColor = _spriteRenderer.material.color;

		Color[] blinkColors = new[]{
			baseColor,
			Color.white
		};

		for (int blinkIndex = 0; blinkIndex < blinkAmount; ++blinkIndex) {
			// Ten steps of 0.1 s alternate between the base color and white, five of each, and
			// then the fade runs.
			_spriteRenderer.material.color = blinkColors[blinkIndex % blinkColors.Length];
			yield return new WaitForSeconds(blinkDuration);
		}

		StartCoroutine(FadeCor(1, 0, .3f));
	}

	/// <summary>
	/// Only alpha is tweened. The other channels keep the renderer color they had when the
	/// coroutine started.
	/// </summary>
	IEnumerator FadeCor(float from, float to, float duration = 1) {
		var c = _spriteRenderer.color;

		yield return FastTween.Tween(from, to, duration, (a) => {
			c.a = a;
			_spriteRenderer.color = c;
		}, TweenEases.EaseType.linear);
	}
}
