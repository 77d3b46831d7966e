/*
 * Each frame animates the equipped character from GameManager's list, and a tap in READY starts
 * the round through GameManager and SpawnController. Only while INGAME and alive does it apply
 * lift, gravity, tilt and collision. Collisions walk SpawnController's tubes and grounds: touching
 * enabled gold counts it in IngameManager and GameManager, and touching a tube piece or ground
 * calls Hit. Hit spends a heart with a short invincibility and a camera shake, or, with no hearts
 * left, ends the game. Start must run before Update, since it finds the objects named
 * SpawnController and IngameManager.
 */
using UnityEngine;

/// <summary>
/// The flying character: a tap starts the round and lifts it, gravity pulls it down, gold is
/// counted, and a tube or the ground is a hit.
/// </summary>
public class PlayerBehavior : MonoBehaviour
{
    /// <summary>
    /// Speed set on each tap, replacing the current speed, so a tap while falling fast lifts just
    /// as much.
    /// </summary>
    public float forceFly;
    public float gravity;
    public float jumpAngle;
    public float downAngle;
    /// <summary>
    /// Seconds after a spent heart during which further hits are ignored.
    /// </summary>
    public float invincibleTIme;
    public float pochpAnimationSpeed;

    private float speed;
    private float angle;
    private float invincibleTimer;
    private float animationTimer;
    private int animationIndex;
    private bool isDead;

    private SpriteRenderer spriteRenderer;
    private SpawnController spawnController;
    private IngameManager ingameManager;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        spawnController = GameObject.Find("SpawnController").gameObject.GetComponent<SpawnController>();
        ingameManager = GameObject.Find("IngameManager").gameObject.GetComponent<IngameManager>();
    }

    void Update()
    {
        Animate();

        bool tap = Input.GetMouseButtonDown(0);
        // The state is read again below, so if StartGame has moved it to INGAME, the same tap also
        // lifts the player.
        if (tap && GameManager.Instance.GetCurrentState() == GameStates.READY)
        {
            GameManager.Instance.StartGame();
            spawnController.StartMountainCount();
        }
        // isDead is never cleared in this class, so after the last hit the player stops moving for
        // good.
        if (isDead || GameManager.Instance.GetCurrentState() != GameStates.INGAME)
        {
            return;
        }

        if (tap)
        {
            speed = forceFly;
            SoundController.playSound(soundGame.PlayerJump);
        }
        // For example, with forceFly 5 and gravity 20 a tap rises for 5/20 = 0.25 s before the
        // speed turns negative.
        speed -= gravity * Time.deltaTime;
        transform.Translate(0, speed * Time.deltaTime, 0);

        // 올라갈 때는 jumpAngle, 떨어질 때는 downAngle 쪽으로 기운다
        angle = speed > 0 ? jumpAngle : angle + (downAngle - angle) * 5 * Time.deltaTime;
        transform.eulerAngles = new Vector3(0, 0, angle);

        // Counts down every frame with no floor; any value at or below 0 lets Hit through.
        invincibleTimer -= Time.deltaTime;
        CheckCollision();
    }

    // 현재 장착한 캐릭터의 애니메이션
    void Animate()
    {
        // The current name must match a Poch with at least one sprite; this runs in every state,
        // even after death.
        Poch poch = GameManager.Instance.pochList.Find(p => p.pochName == GameManager.Instance.currentPochName);
        animationTimer += Time.deltaTime;
        if (animationTimer >= pochpAnimationSpeed)
        {
            animationTimer = 0;
            // With three sprites the index cycles 0, 1, 2, 0; resetting the timer to 0 drops any
            // overshoot.
            animationIndex = (animationIndex + 1) % poch.sprites.Count;
        }
        spriteRenderer.sprite = poch.sprites[animationIndex];
    }

    void CheckCollision()
    {
        Bounds bounds = spriteRenderer.bounds;
        foreach (tubes tube in spawnController.tubes)
        {
            // Disabling the gold renderer counts each coin once; gold on an inactive object is
            // skipped.
            if (tube.gold.enabled && tube.gold.gameObject.activeSelf && bounds.Intersects(tube.gold.bounds))
            {
                tube.gold.enabled = false;
                ingameManager.eatGoldCount++;
                ingameManager.goldCountUiText.text = ingameManager.eatGoldCount.ToString();
                GameManager.Instance.AddScore();
            }
            // The first tube touched ends the check, so gold on tubes after it in the list is not
            // taken that frame.
            if (bounds.Intersects(tube.tubeTopTr.GetComponent<SpriteRenderer>().bounds) ||
                bounds.Intersects(tube.tubeDownTr.GetComponent<SpriteRenderer>().bounds))
            {
                Hit();
                return;
            }
        }
        // 땅에 닿거나 땅 아래로 떨어지면 충돌
        foreach (GameObject ground in spawnController.Grounds)
        {
            // Only heights are compared, so the player hits a ground when at or below its top
            // edge, wherever it is across.
            if (bounds.min.y <= ground.GetComponent<SpriteRenderer>().bounds.max.y)
            {
                Hit();
                return;
            }
        }
    }

    void Hit()
    {
        // While invincible the hit is ignored, but the check runs every frame, so still touching a
        // tube when the timer runs out spends another heart.
        if (invincibleTimer > 0)
        {
            return;
        }
        SoundController.playSound(soundGame.PlayerHit);

        if (GameManager.Instance.GetHeartFull() > 0)
        {
            GameManager.Instance.IngameDecHeartFull();
            invincibleTimer = invincibleTIme;
            ingameManager.animatorshakingCamera.SetTrigger("Shake");
        }
        else
        {
            isDead = true;
            GameManager.Instance.CallGameOver();
            ingameManager.GetMedalImage();
        }
    }

    /// <summary>
    /// Resets the stored angle as well as the transform, so the next fall eases toward downAngle
    /// from 0.
    /// </summary>
    public void RestartRotation()
    {
        angle = 0;
        transform.eulerAngles = Vector3.zero;
    }
}
