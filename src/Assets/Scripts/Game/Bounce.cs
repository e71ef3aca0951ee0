/*
 * Moves a grid-hopping player character. On every unpaused frame it turns swipe, joystick,
 * keyboard or axis input into one of four directions. It then asks the neighbouring
 * DirectionAvailability sensors what ground lies there, and either sets up a step or plays a
 * blocked bump. A step only writes the endpoints into tweenPos and resets time; Moving then
 * interpolates toward the target each frame, keeps the player riding moving bridges and detects
 * running off the sides. The input code, the Move methods, Moving and the respawn routines all
 * share the fields direction, onBridge, goingToBridge, goingFromBridge, lastGroundPosition and
 * time. Stepping into water schedules a two-second respawn back on the last solid tile.
 */
using Facebook.Unity;
using System.Collections;
using UnityEngine;

public class Bounce : MonoBehaviour
{
    //The direction type.
    public enum Direction
    {
        /// <summary>
        /// NONE means no pending move; Start sets direction, altDirection and lastDirection all to
        /// NONE.
        /// </summary>
        NONE = 1,
        UP = 2,
        DOWN = 3,
        LEFT = 4,
        RIGHT = 5
    }

    /// <summary>
    /// Static handle assigned in Awake; if more than one Bounce wakes, the last one is kept.
    /// </summary>
    public static Bounce instance;
    /// <summary>
    /// Start looks up child and anim from the child named PlayerObject, replacing any value set in
    /// the Inspector.
    /// </summary>
    public Transform child;
    public Animation anim;
    public AnimationController characterAnimation;

    /// <summary>
    /// Sensors for the neighbouring cells. Each Move method asks its sensor for a GroundType and,
    /// for ordinary steps, uses that sensor's own position to pick the target cell.
    /// </summary>
    public DirectionAvailability obstacleUp;
    public DirectionAvailability obstacleDown;
    public DirectionAvailability obstacleLeft;
    public DirectionAvailability obstacleRight;

    /// <summary>
    /// MoveDown also requires this centre sensor to be free of obstacles.
    /// </summary>
    public DirectionAvailability obstacleCenter;

    /// <summary>
    /// Only MoveUp and MoveDown read the diagonal sensors, and only while riding a bridge, so the
    /// player lands on the cell the bridge is drifting toward.
    /// </summary>
    public DirectionAvailability obstacleUpLeft;
    public DirectionAvailability obstacleUpRight;
    public DirectionAvailability obstacleDownLeft;
    public DirectionAvailability obstacleDownRight;

    /// <summary>
    /// Bridge riding runs through three flags: a step onto a MovingBridge sets goingToBridge, and
    /// Moving turns it into onBridge on landing. A step off sets goingFromBridge, which the next
    /// landing clears.
    /// </summary>
    public GameObject bridge = null;
    public bool onBridge = false;
    public bool goingToBridge = false;
    public bool goingFromBridge = false;

    /// <summary>
    /// fp is the swipe anchor and jumps to the latest point after each recognized swipe. realfp
    /// keeps the true touch start, so the release test can tell a tap from a drag.
    /// </summary>
    Vector3 fp;
    Vector3 lp;
    Vector3 lpRotated;
    Vector3 realfp;
    float touchTimer;
    /// <summary>
    /// Minimum swipe length in pixels, set in Start from the screen height.
    /// </summary>
    float dragDistance;
    /// <summary>
    /// Maximum movement in pixels on each axis for a release to count as a tap.
    /// </summary>
    float tapDistance;

    float distanceTraveled;

    public int moveUpTime = -1;
    public int moveDownTime = -1;
    public int moveLeftTime = -1;
    public int moveRightTime = -1;
    /// <summary>
    /// Respawn point. It is updated only when a step targets Default or Bridge ground, so water and
    /// moving-bridge targets never become the return spot.
    /// </summary>
    public Vector3 lastGroundPosition;

    /// <summary>
    /// Allows one recognized direction per touch. A swipe clears it, and it is set again only on
    /// release or when the joystick returns to its dead zone.
    /// </summary>
    bool touchReleased = true;

    /// <summary>
    /// Limits the magnet pickup on arrival to once per step; each started step resets it.
    /// </summary>
    bool isCollected;

    /// <summary>
    /// Interpolation parameter for the current step. Moving adds four times deltaTime per frame and
    /// each started step resets it to 0, so a step takes about a quarter of a second.
    /// </summary>
    public float time;

    public Player player;

    /// <summary>
    /// Holds the current step's start (from) and target (to); Moving does the interpolation between
    /// them.
    /// </summary>
    TweenPosition tweenPos;

    /// <summary>
    /// The borders' z follows the player's row: one unit per step forward or back, two on a double
    /// step, and back to zero on Restart.
    /// </summary>
    public Transform leftBorder;
    public Transform rightBorder;

    public Transform upDirection;

    /// <summary>
    /// Position at the end of the previous Moving call, used to derive speed.
    /// </summary>
    public Vector3 mLastPosition;

    /// <summary>
    /// Signed speed in units per second. It is negative when the last frame moved toward lower x
    /// and 0 when x did not change.
    /// </summary>
    public float speed;

    /// <summary>
    /// Step counters for the tutorial; Update calls tutorialManager.Deactivate once the counter for
    /// the active stage exceeds 1.
    /// </summary>
    public int tutorialVertical = 0;
    public int tutorialHorizontal = 0;
    public TutorialManager tutorialManager;

    /// <summary>
    /// Theme index that DebugChangeLevelTheme cycles through 0 to 3; it starts at 0, so the first
    /// call selects 1.
    /// </summary>
    private int levelStyle;

    /// <summary>
    /// When set, the next touch release skips clearing direction and skips the tap check; that same
    /// release sets it back to false.
    /// </summary>
    public bool ignoreTouch;

    public Direction lastDirection;

    public Direction direction;
    /// <summary>
    /// Fallback direction used when a move hits an obstacle while the player is idle: MoveUp and
    /// MoveDown try it as a horizontal move, and MoveLeft and MoveRight try it as a vertical one.
    /// </summary>
    public Direction altDirection;

    private void Awake()
    {
        instance = this;
    }
    void Start()
    {
        anim = gameObject.transform.FindChild("PlayerObject").GetComponent<Animation>();
        child = gameObject.transform.FindChild("PlayerObject");
        upDirection.position = transform.position;
        direction = Direction.NONE;
        altDirection = Direction.NONE;
        lastDirection = Direction.NONE;
        time = 0;
        isCollected = false;
        // Integer arithmetic: a 1920-pixel-tall screen gives 96 pixels, and a 1334-pixel screen
        // gives 6670 / 100 = 66 after truncation.
        dragDistance = Screen.height * 5 / 100; //dragDistance is 5% height of the screen
        tapDistance = 20;
        tweenPos = GetComponent<TweenPosition>();
        // Seeding mLastPosition with the start position keeps the first speed reading at 0 instead
        // of measuring from the origin.
        mLastPosition = transform.position;
        lastGroundPosition = transform.position;

        tutorialManager = Singleton<TutorialManager>.Instance;
        touchReleased = true;
    }

    /// <summary>
    /// Puts the player back on the start cell at x 0.5, z 0 and clears the movement, bridge,
    /// tutorial and per-game quest values. Setting both tween endpoints to the start keeps Moving
    /// from sliding the player toward an old target.
    /// </summary>
    public void Restart()
    {
        tutorialHorizontal = 0;
        tutorialVertical = 0;
        direction = Direction.NONE;
        altDirection = Direction.NONE;
        transform.position = new Vector3(0.5f, 0, 0);
        tweenPos.from = new Vector3(0.5f, 0, 0);
        tweenPos.to = new Vector3(0.5f, 0, 0);
        lastGroundPosition = transform.position;

        onBridge = false;
        goingToBridge = false;
        goingFromBridge = false;

        time = 0;
        isCollected = false;
        Debug.Log("restart");

        obstacleUp.Restart();
        obstacleDown.Restart();
        obstacleLeft.Restart();
        obstacleRight.Restart();
        obstacleCenter.Restart();
        obstacleUpLeft.Restart();
        obstacleUpRight.Restart();
        obstacleDownLeft.Restart();
        obstacleDownRight.Restart();
        // Only the borders' z is reset; their x and y stay where they were placed.
        leftBorder.position = new Vector3(leftBorder.position.x, leftBorder.position.y, 0);
        rightBorder.position = new Vector3(rightBorder.position.x, rightBorder.position.y, 0);

        Singleton<QuestManager>.Instance.SetValue(Quest.Type.MovesOneGame, 0);
        Singleton<QuestManager>.Instance.SetValue(Quest.Type.DefuseOneGame, 0);

        touchReleased = true;
    }

    /// <summary>
    /// Swaps the materials of each level line through four sets: 0 green, 1 desert, 2 wood, 3
    /// meadow. After 3 the index wraps, since 3 + 1 = 4 becomes 0.
    /// </summary>
    public void DebugChangeLevelTheme()
    {
        levelStyle++;
        if (levelStyle == 4) levelStyle = 0;

        foreach (Line line in Singleton<GroundGeneration>.Instance.levelLines)
        {
            if (levelStyle == 0)
                line.SwitchMaterial(Singleton<GroundGeneration>.Instance.levelGreenMat_main, Singleton<GroundGeneration>.Instance.levelGreenMat_planar, Singleton<GroundGeneration>.Instance.levelGreenMat_water);
            else if (levelStyle == 1)
                line.SwitchMaterial(Singleton<GroundGeneration>.Instance.levelDesertMat_main, Singleton<GroundGeneration>.Instance.levelDesertMat_planar, Singleton<GroundGeneration>.Instance.levelDesertMat_water);
            else if (levelStyle == 2)
                line.SwitchMaterial(Singleton<GroundGeneration>.Instance.levelWoodMat_main, Singleton<GroundGeneration>.Instance.levelWoodMat_planar, Singleton<GroundGeneration>.Instance.levelWoodMat_water);
            else if (levelStyle == 3)
                line.SwitchMaterial(Singleton<GroundGeneration>.Instance.levelMeadowMat_main, Singleton<GroundGeneration>.Instance.levelMeadowMat_planar, Singleton<GroundGeneration>.Instance.levelMeadowMat_water);
        }
    }

    /// <summary>
    /// Per-frame order: read input into direction, check the tutorial counters, do the magnet
    /// pickup, run the animation lock check, read axis input, start the steps whose gate passes,
    /// then call Moving.
    /// </summary>
    void Update()
    {
        if (GameStateManager.isPaused == false)
        {
            if (Singleton<GameSettings>.Instance.data.options.controls == Controls.swipe)
            {
                // Only single-finger touches are read; with two or more fingers the swipe state is
                // left as it is.
                if (Input.touchCount == 1)
                {
                    //One finger touch, get move
                    Touch touch = Input.GetTouch(0);

                    if (touch.phase == TouchPhase.Began)
                    {
                        // A new touch re-anchors all three points. The counter for the active
                        // slide stage is zeroed, so under swipe control the stage needs two
                        // counted steps within this one touch.
                        fp = touch.position;
                        lp = touch.position;
                        realfp = touch.position;
                        if (tutorialManager.state == TutorialManager.State.SlideHorizontal) tutorialHorizontal = 0;
                        if (tutorialManager.state == TutorialManager.State.SlideVertical) tutorialVertical = 0;
                        touchTimer = 0;
                    }
                    else if (touch.phase == TouchPhase.Moved)
                    {
                        lp = touch.position;
                        // The offset is turned 12 degrees clockwise before the axis test, which
                        // biases diagonal swipes. A drag of (100, 100) becomes about (118.6, 77.0)
                        // and counts as RIGHT instead of a tie.
                        lpRotated = RotatePointAroundPivot(lp, fp, new Vector3(0, 0, -12)); // Touch rotation
                        // Rotation keeps length, so measuring the unrotated points gives the same
                        // distance.
                        distanceTraveled = Vector2.Distance(lp, fp);
                        // touchReleased limits each touch to one recognized swipe. The chosen
                        // direction then stays set until release, so Update starts a new step in
                        // that direction each time the previous one finishes.
                        if ((touchReleased == true) && distanceTraveled >= dragDistance)
                        { 
                            // If both offsets are equal, neither branch matches and no direction
                            // is set. touchReleased stays true, so the next Moved event tries
                            // again.
                            if (Mathf.Abs(lpRotated.x - fp.x) > Mathf.Abs(lpRotated.y - fp.y))
                            {   //If the movement was horizontal
                                if ((lpRotated.x > fp.x))
                                {   //If the movement was to the right)
                                    direction = Direction.RIGHT;
                                    fp = lp;
                                    touchReleased = false;
                                }
                                else if ((lpRotated.x < fp.x))
                                {   //Else if the movement was to the left
                                    direction = Direction.LEFT;
                                    fp = lp;
                                    touchReleased = false;
                                }
                            }
                            else if (Mathf.Abs(lpRotated.x - fp.x) < Mathf.Abs(lpRotated.y - fp.y))
                            {   //the movement was vertical.
                                if ((lpRotated.y > fp.y))
                                {   //If the movement was up
                                    direction = Direction.UP;
                                    fp = lp;
                                    touchReleased = false;
                                }
                                else if ((lpRotated.y < fp.y))
                                {   //If the movement was down
                                    direction = Direction.DOWN;
                                    fp = lp;
                                    touchReleased = false;
                                }
                            }
                        }

                    }
                    else if (touch.phase == TouchPhase.Ended)
                    {
                        if (ignoreTouch == false)
                        {
                            // Releasing stops continuous movement; the tap check below can then
                            // request a single UP step.
                            direction = Direction.NONE;
                            lastDirection = Direction.NONE;
                            touchReleased = true;

                            // The finger must stay under tapDistance from the touch start on both
                            // axes: moving (12, -15) pixels is a tap, (25, 0) is not.
                            if (Mathf.Abs(lp.x - realfp.x) < tapDistance && Mathf.Abs(lp.y - realfp.y) < tapDistance)
                            {
                                // A tap means step forward. MoveUp clears direction again when it
                                // sees the finger lifted, so a tap yields one step.
                                direction = Direction.UP;
                            }
                        }

                        ignoreTouch = false;
                    }
                }
            }
            else if (Singleton<GameSettings>.Instance.data.options.controls == Controls.joystick)
            {

                // Joystick input reuses the swipe classifier by treating the stick vector as the
                // offset from a zero anchor.
                Vector3 v = new Vector3(CnControls.CnInputManager.GetAxis("Horizontal"), CnControls.CnInputManager.GetAxis("Vertical"));

                fp = Vector3.zero;
                lpRotated = new Vector3(v.x, v.y, 0);
                // A fixed 1000 makes the drag test pass on any screen up to 20019 pixels tall, so
                // only the dead zone below decides.
                distanceTraveled = 1000;
                // Dead zone: an sqrMagnitude of 0.15 is a stick deflection of about 0.39.
                if (v.sqrMagnitude > 0.15f)
                {
                    if (distanceTraveled >= dragDistance)
                    {
                        if (Mathf.Abs(lpRotated.x - fp.x) > Mathf.Abs(lpRotated.y - fp.y))
                        {   //If the movement was horizontal
                            if ((lpRotated.x > fp.x))
                            {   //If the movement was to the right)
                                direction = Direction.RIGHT;
                                fp = lp;
                                touchReleased = false;
                            }
                            else if ((lpRotated.x < fp.x))
                            {   //Else if the movement was to the left
                                direction = Direction.LEFT;
                                fp = lp;
                                touchReleased = false;
                            }
                        }
                        else if (Mathf.Abs(lpRotated.x - fp.x) < Mathf.Abs(lpRotated.y - fp.y))
                        {   //the movement was vertical.
                            if ((lpRotated.y > fp.y))
                            {   //If the movement was up
                                direction = Direction.UP;
                                fp = lp;
                                touchReleased = false;
                            }
                            else if ((lpRotated.y < fp.y))
                            {   //If the movement was down
                                direction = Direction.DOWN;
                                fp = lp;
                                touchReleased = false;
                            }
                        }
                    }
                }
                else
                {
                    // Letting the stick fall into the dead zone stops movement, like a touch
                    // release.
                    direction = Direction.NONE;
                    lastDirection = Direction.NONE;
                    touchReleased = true;
                }
            }

            touchTimer += Time.deltaTime;

            // The stage is deactivated once its counter passes 1, that is, after the second
            // counted step in the stage's direction.
            if (tutorialManager.state == TutorialManager.State.SlideHorizontal && tutorialHorizontal > 1) tutorialManager.Deactivate();
            if (tutorialManager.state == TutorialManager.State.SlideVertical && tutorialVertical > 1) tutorialManager.Deactivate();

            // With the magnet active, items are collected at cell centres. While riding a bridge
            // within x -8 to 8 this is checked every frame; otherwise it happens once per step, on
            // arrival.
            if (player.magnetTime > 0)
            {
                if (onBridge && transform.position.x > -8 && transform.position.x < 8)
                {
                    // (x + 0.5) % 1 is near 0 just beyond a cell centre: x = 1.52 gives 2.02 % 1 =
                    // 0.02 and collects, while x = 1.48 gives 0.98 and does not. C# % keeps the
                    // sign, so for x = -2.51 the result is -0.01, whose absolute value also
                    // matches.
                    if (Mathf.Abs((transform.position.x + 0.5f) % 1) < 0.03f)
                        Singleton<GroundGeneration>.Instance.CollectItemsInRange();
                }
                else if (Vector3.Distance(transform.position, tweenPos.to) <= 0.05f && !isCollected)
                {
                    Singleton<GroundGeneration>.Instance.CollectItemsInRange();
                    isCollected = true;
                }
            }

            // Runs before the move checks, so an animator entering CatchingHead blocks moves in
            // this same frame.
            CheckDisableNextMove();

            Direction dir = Direction.NONE;

            // Each axis counts only beyond ±0.5, and vertical is checked second, so it wins:
            // horizontal 0.8 with vertical -0.7 gives DOWN.
            if (Singleton<Controller>.Instance.IsEnabled == true)
            {
                float horizontal = Input.GetAxis("Horizontal");
                if (horizontal <= 0.5f && horizontal >= -0.5f) horizontal = 0;

                if (horizontal > 0.5f)
                    dir = Direction.RIGHT;
                else if (horizontal < -0.5f)
                    dir = Direction.LEFT;

                float vertical = Input.GetAxis("Vertical"); 
                if (vertical <= 0.5f && vertical >= -0.5f) vertical = 0;

                if (vertical < -0.5f)
                    dir = Direction.DOWN;
                else if (vertical > 0.5f)
                    dir = Direction.UP;
            }

            // The four checks are separate ifs, not else-if. A step starts only when the player is
            // within 0.01 of the target or riding a bridge. Once one check starts a step the
            // target moves away, so later checks in the same frame pass only if the earlier move
            // was blocked and left the target unchanged.
            if (direction == Direction.RIGHT || Input.GetButton("right") || dir == Direction.RIGHT)
            {
                // CheckDisableNextMove above can clear canMove, which stops all four checks.
                if (player.canMove && !player.frozen)
                    if ((Vector3.Distance(gameObject.transform.position, tweenPos.to) <= 0.01f) || onBridge)
                    {
                        MoveRight();
                    }
            }

            if (direction == Direction.LEFT || Input.GetButton("left") || dir == Direction.LEFT)
            {   //If the move was to the left
                if (player.canMove && !player.frozen)
                    if ((Vector3.Distance(gameObject.transform.position, tweenPos.to) <= 0.01f || onBridge))
                    {
                        MoveLeft();
                    }
            }
            if (direction == Direction.UP || Input.GetButton("up") || dir == Direction.UP)
            {   //If the move was to the up
                if (player.canMove && !player.frozen)
                    if ((Vector3.Distance(gameObject.transform.position, tweenPos.to) <= 0.01f) || onBridge)
                    {
                        MoveUp(false);
                    }
            }
            if (direction == Direction.DOWN || Input.GetButton("down") || dir == Direction.DOWN)
            {   //If the move was to the down
                if (player.canMove && !player.frozen)
                    if ((Vector3.Distance(gameObject.transform.position, tweenPos.to) <= 0.01f) || onBridge)
                    {
                        MoveDown();
                    }
            }

            // Moving runs after any new step was set up, so that step begins interpolating in the
            // same frame.
            Moving();
        }
    }

    /// <summary>
    /// Compass-style angle in degrees, measured clockwise from +y, in 0 up to 360. (0, 1) gives 0
    /// and (1, 0) gives 90; for (-1, 0), Atan2 gives -90, negated to 90, so the result is 360 - 90
    /// = 270.
    /// </summary>
    public float Angle(Vector2 p_vector2)
    {
        if (p_vector2.x < 0)
        {
            return 360 - (Mathf.Atan2(p_vector2.x, p_vector2.y) * Mathf.Rad2Deg * -1);
        }
        else
        {
            return Mathf.Atan2(p_vector2.x, p_vector2.y) * Mathf.Rad2Deg;
        }
    }

    /// <summary>
    /// Cancels bridge riding by snapping straight back to the last solid tile. Setting tweenPos.to
    /// as well keeps a finished Lerp (time past 1) pinned there.
    /// </summary>
    public void CheckOnBridgePosition()
    {
        if (onBridge)
        {
            transform.position = lastGroundPosition;
            tweenPos.to = lastGroundPosition;
            onBridge = false;
        }
    }
    void PlaySoundJump()
    {
        int randomSound = UnityEngine.Random.Range(12, 18); //Soundtype 12 to 17 - jumps
        Singleton<AudioManager>.Instance.PlayOneShotSound((AudioManager.SoundType)(randomSound));
    }
    /// <summary>
    /// Tries a forward step toward +z, two rows with doubleStep. It picks a sensor and reads its
    /// GroundType, then either sets up the step (tween target, bridge flags, respawn point,
    /// borders, quest counts, sounds) or bumps via CantMove.
    /// </summary>
    public void MoveUp(bool doubleStep = false)
    {
        lastDirection = Direction.UP;

        bool doCantMove = true;
        DirectionAvailability obstacle;
        GroundType groundType;

        GroundType groundType_up = obstacleUp.GetGroundType(true);
        GroundType groundType_upLeft = obstacleUpLeft.GetGroundType(true);
        GroundType groundType_upRight = obstacleUpRight.GetGroundType(true);

        // While riding a bridge, the diagonal sensor on the side of travel is used when the
        // straight-ahead sensor lies behind the player, unless that diagonal is water and straight
        // ahead is not. For example, with speed > 0 and obstacleUp.x below the player's x,
        // obstacleUpRight is used.
        if (speed > 0 && onBridge == true)
        {
            if (obstacleUp.transform.position.x < transform.position.x)
            {
                obstacle = obstacleUpRight;
                if (groundType_upRight == GroundType.Water && groundType_up != GroundType.Water)
                    obstacle = obstacleUp;
            }
            else obstacle = obstacleUp;
        }
        else if (speed < 0 && onBridge == true)
        {
            if (obstacleUp.transform.position.x > transform.position.x)
            {
                obstacle = obstacleUpLeft;
                if (groundType_upLeft == GroundType.Water && groundType_up != GroundType.Water)
                    obstacle = obstacleUp;
            }
            else obstacle = obstacleUp;
        }
        else obstacle = obstacleUp;

        groundType = obstacle.GetGroundType(true);

        // If the way ahead is blocked while the player is idle, the move is redirected to
        // altDirection and returns. That skips the tutorial count and the direction reset at the
        // end of this method.
        if (groundType == GroundType.Obstacle && player.canMove && !isMoving)
        {
            if (altDirection == Direction.LEFT)
            {
                MoveLeft();
                return;
            }
            if (altDirection == Direction.RIGHT)
            {
                MoveRight();
                return;
            }
        }

        // The condition reduces to: not an obstacle, and not a checkpoint unless all bombs are
        // defused.
        if (groundType != GroundType.Obstacle && ((!Singleton<BombManager>.Instance.isAllBombsDefused && groundType != GroundType.Checkpoint) || Singleton<BombManager>.Instance.isAllBombsDefused == true))           //Doesnt have obstacle up
        {
            if (doCantMove)
            {
                characterAnimation.Rotate(Direction.UP);
                characterAnimation.ShortStep();
            }

            // Water does not cancel the step: the tween below still targets the water cell. The
            // coroutine is started by name and acts after two seconds.
            if (groundType == GroundType.Water && obstacle.lastTriggeredWaterCollider != null && player.canMove)
            {
                player.FellIntoWater(obstacle.lastTriggeredWaterCollider.GetComponent<MeshRenderer>().sharedMaterial, doCantMove);
                StartCoroutine("IE_RespawnOnGround");
            }

            // Only the first entry of the sensor's bridgeGO is used as the bridge to ride.
            if (groundType == GroundType.MovingBridge)
            {
                onBridge = false;
                goingToBridge = true;
                bridge = obstacle.bridgeGO[0];
                PlaySoundJump();
                Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.JumpBarel);
            }
            else
            {
                // Stepping from a bridge onto anything else sets goingFromBridge until Moving sees
                // the landing.
                if (onBridge)
                {
                    onBridge = false;
                    goingFromBridge = true;
                }
                PlaySoundJump();
            }

            // The step starts from wherever the player is now, which on a bridge is off the grid.
            // Non-bridge targets snap x to a cell centre n - 0.5 and z to a whole row: obstacle x
            // 2.3 gives Round(2.8) - 0.5 = 2.5, and exact halves follow Mathf.Round's
            // round-to-even.
            tweenPos.from = transform.position;
            // Bridge targets take the bridge's current x and sit at y -0.1. Moving refreshes this
            // target each frame while goingToBridge is set, since the bridge keeps moving.
            if (goingToBridge)
                tweenPos.to = new Vector3(bridge.transform.position.x, -0.1f, Mathf.Round(bridge.transform.position.z) );
            else
                tweenPos.to = new Vector3(Mathf.Round(obstacle.transform.position.x + 0.5f) - 0.5f, 0, Mathf.Round(obstacle.transform.position.z));

            // A double step moves the target one extra row; the lastGroundPosition update below
            // then records that far row.
            if (doubleStep)
                tweenPos.to = new Vector3(tweenPos.to.x, tweenPos.to.y, tweenPos.to.z + 1);

            if (groundType == GroundType.Default || groundType == GroundType.Bridge)
                lastGroundPosition = tweenPos.to;

            if(doubleStep)
            {
                leftBorder.position = new Vector3(leftBorder.position.x, leftBorder.position.y, leftBorder.position.z + 2);
                rightBorder.position = new Vector3(rightBorder.position.x, rightBorder.position.y, rightBorder.position.z + 2);
            }
            else
            {
                leftBorder.position = new Vector3(leftBorder.position.x, leftBorder.position.y, leftBorder.position.z + 1);
                rightBorder.position = new Vector3(rightBorder.position.x, rightBorder.position.y, rightBorder.position.z + 1);
            }

            // Restarting time at 0 begins the new Lerp at tweenPos.from.
            time = 0;
            isCollected = false;

            Singleton<QuestManager>.Instance.IncreaseValue(Quest.Type.Moves, 1);
            Singleton<QuestManager>.Instance.IncreaseValue(Quest.Type.MovesOneGame, 1);

            // Next to water on either side, each step has a 1 in 20 chance of each of the two boat
            // sounds, since Range(0, 20) yields 0 to 19.
            if(obstacleLeft.waterCollision > 0 || obstacleRight.waterCollision > 0)
            {
                int playSound = UnityEngine.Random.Range(0, 20);
                if(playSound == 0)
                    Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Boat, 0.1f);
                else if(playSound == 1)
                    Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Boat3, 0.1f);
            }
        }
        else
        {
            if (doCantMove)
            {
                CantMove(Direction.UP);
            }
        }

        // Counted on each MoveUp call that reaches here, whether the step happened or was blocked.
        if (tutorialManager.state == TutorialManager.State.SlideVertical) tutorialVertical++;

        // Clearing direction once the finger is up turns a tap into exactly one step; a held swipe
        // keeps direction set and keeps stepping.
        if (Input.touchCount == 0) direction = Direction.NONE;
        else if(Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                direction = Direction.NONE;
            }
        }

    }

    /// <summary>
    /// Steps back one row toward -z. Unlike MoveUp, it needs the centre sensor clear and z &gt; 0,
    /// and it leaves direction and the tutorial counters unchanged.
    /// </summary>
    void MoveDown()
    {
        lastDirection = Direction.DOWN;

        bool doCantMove = true;

        DirectionAvailability obstacle;
        GroundType groundType;
        GroundType groundType_middle = obstacleCenter.GetGroundType(true);
        GroundType groundType_down = obstacleDown.GetGroundType(true);
        GroundType groundType_downLeft = obstacleDownLeft.GetGroundType(true);
        GroundType groundType_downRight = obstacleDownRight.GetGroundType(true);
        // Same diagonal choice as MoveUp, mirrored for the rear sensors.
        if (speed > 0 && onBridge == true)
        {
            if (obstacleDown.transform.position.x < transform.position.x)
            {
                obstacle = obstacleDownRight;
                if (groundType_downRight == GroundType.Water && groundType_down != GroundType.Water)
                    obstacle = obstacleDown;
            }
            else obstacle = obstacleDown;
        }
        else if (speed < 0 && onBridge == true)
        {
            if (obstacleDown.transform.position.x > transform.position.x)
            {
                obstacle = obstacleDownLeft;
                if (groundType_downLeft == GroundType.Water && groundType_down != GroundType.Water)
                    obstacle = obstacleDown;
            }
            else obstacle = obstacleDown;
        }
        else obstacle = obstacleDown;

        groundType = obstacle.GetGroundType(true);

        if (groundType == GroundType.Obstacle && player.canMove && !isMoving)
        {
            if (altDirection == Direction.LEFT)
            {
                MoveLeft();
                return;
            }
            if (altDirection == Direction.RIGHT)
            {
                MoveRight();
                return;
            }
        }

        // z > 0 means that on the Restart row (z 0) a down move bumps instead.
        if (groundType != GroundType.Obstacle && groundType_middle != GroundType.Obstacle && transform.position.z > 0)           //Doesnt have obstacle down
        {
            if (doCantMove)
            {
                characterAnimation.Rotate(Direction.DOWN);
                characterAnimation.ShortStep();
            }

            if (groundType == GroundType.Water && obstacle.lastTriggeredWaterCollider != null && player.canMove)
            {
                player.FellIntoWater(obstacle.lastTriggeredWaterCollider.GetComponent<MeshRenderer>().sharedMaterial, doCantMove);
                StartCoroutine("IE_RespawnOnGround");
            }

            if (groundType == GroundType.MovingBridge)
            {
                onBridge = false;
                goingToBridge = true;
                bridge = obstacle.bridgeGO[0];
                PlaySoundJump();
                Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.JumpBarel);
            }
            else
            {
                if (onBridge)
                {
                    onBridge = false;
                    goingFromBridge = true;
                }
                PlaySoundJump();
            }


            tweenPos.from = transform.position;
            if (goingToBridge)
                tweenPos.to = new Vector3(bridge.transform.position.x, -0.1f, Mathf.Round(bridge.transform.position.z));
            else
                tweenPos.to = new Vector3(Mathf.Round(obstacle.transform.position.x + 0.5f) - 0.5f, 0, Mathf.Round(obstacle.transform.position.z)); ;

            if (groundType == GroundType.Default || groundType == GroundType.Bridge)
                lastGroundPosition = tweenPos.to;

            // The borders move back one row with the player.
            leftBorder.position = new Vector3(leftBorder.position.x, leftBorder.position.y, leftBorder.position.z - 1);
            rightBorder.position = new Vector3(rightBorder.position.x, rightBorder.position.y, rightBorder.position.z - 1);

            time = 0;
            isCollected = false;

            Singleton<QuestManager>.Instance.IncreaseValue(Quest.Type.Moves, 1);
            Singleton<QuestManager>.Instance.IncreaseValue(Quest.Type.MovesOneGame, 1);
        }
        else
        {
            if (doCantMove)
            {
                CantMove(Direction.DOWN);
            }
        }
    }

    /// <summary>
    /// Steps one column toward -x. The borders are not moved for sideways steps, and the player's x
    /// must be above -7.
    /// </summary>
    void MoveLeft()
    {
        lastDirection = Direction.LEFT;

        bool doCantMove = true;

        DirectionAvailability obstacle = obstacleLeft;
        GroundType groundType;

        // On a bridge the first query passes false. A MovingBridge result is kept, meaning a jump
        // to another bridge; any other result is read again with true, plus the extra true
        // argument while on a bridge.
        if (onBridge)
            groundType = obstacleLeft.GetGroundType(false);
        else
            groundType = obstacleLeft.GetGroundType(true);

        if (groundType != GroundType.MovingBridge)
        {
            groundType = obstacleLeft.GetGroundType(true);
            if (onBridge)
                groundType = obstacleLeft.GetGroundType(true, true);
        }

        if (groundType == GroundType.Obstacle && player.canMove && !isMoving)
        {
            if (altDirection == Direction.UP)
            {
                MoveUp();
                return;
            }
            if (altDirection == Direction.DOWN)
            {
                MoveDown();
                return;
            }
        }

        // From x -6.5 a left step lands on -7.5; at -7.5 the test fails and the player bumps
        // instead. This keeps ordinary steps inside the ±7.8 band that Moving treats as falling
        // off.
        if (groundType != GroundType.Obstacle && transform.position.x > -7)           //Doesnt have obstacle left
        {
            if (doCantMove)
            {
                characterAnimation.Rotate(Direction.LEFT);
                characterAnimation.ShortStep();
            }

            if (groundType == GroundType.Water && obstacle.lastTriggeredWaterCollider != null && player.canMove)
            {
                player.FellIntoWater(obstacle.lastTriggeredWaterCollider.GetComponent<MeshRenderer>().sharedMaterial, doCantMove);
                StartCoroutine("IE_RespawnOnGround");
            }

            if (groundType == GroundType.MovingBridge)
            {
                onBridge = false;
                goingToBridge = true;
                bridge = obstacle.bridgeGO[0];
                PlaySoundJump();
                Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.JumpBarel);
            }
            else
            {
                if (onBridge)
                {
                    onBridge = false;
                    goingFromBridge = true;
                }
                PlaySoundJump();
            }


            tweenPos.from = transform.position;
            if (goingToBridge)
                tweenPos.to = new Vector3(bridge.transform.position.x, -0.1f, Mathf.Round(bridge.transform.position.z)); 
            else
                tweenPos.to = new Vector3(Mathf.Round(obstacle.transform.position.x + 0.5f) - 0.5f, 0, Mathf.Round(obstacle.transform.position.z));

            if (groundType == GroundType.Default || groundType == GroundType.Bridge)
                lastGroundPosition = tweenPos.to;

            time = 0;
            isCollected = false;

            Singleton<QuestManager>.Instance.IncreaseValue(Quest.Type.Moves, 1);
            Singleton<QuestManager>.Instance.IncreaseValue(Quest.Type.MovesOneGame, 1);
        }
        else
        {
            if (doCantMove)
            {
                CantMove(Direction.LEFT);
            }
        }

        if (tutorialManager.state == TutorialManager.State.SlideHorizontal) tutorialHorizontal++;
    }

    /// <summary>
    /// Mirror of MoveLeft toward +x, allowed only while x &lt; 7.
    /// </summary>
    void MoveRight()
    {
        lastDirection = Direction.RIGHT;

        bool doCantMove = true;

        DirectionAvailability obstacle = obstacleRight;
        GroundType groundType;

        if (onBridge)
            groundType = obstacleRight.GetGroundType(false);
        else
            groundType = obstacleRight.GetGroundType(true);

        if (groundType != GroundType.MovingBridge)
        {
            groundType = obstacleRight.GetGroundType(true);
            if(onBridge)
               groundType = obstacleRight.GetGroundType(true, true);
        }

        if (groundType == GroundType.Obstacle && player.canMove && !isMoving)
        {
            if (altDirection == Direction.UP)
            {
                MoveUp();
                return;
            }
            if (altDirection == Direction.DOWN)
            {
                MoveDown();
                return;
            }
        }

        if (groundType != GroundType.Obstacle && transform.position.x < 7)           //Doesnt have obstacle right
        {
            if (doCantMove)
            {
                characterAnimation.Rotate(Direction.RIGHT);
                characterAnimation.ShortStep();

            }

            // The water material comes from obstacleRight, the same sensor held in obstacle.
            if (groundType == GroundType.Water && obstacleRight.lastTriggeredWaterCollider != null && player.canMove)
            {
                player.FellIntoWater(obstacleRight.lastTriggeredWaterCollider.GetComponent<MeshRenderer>().sharedMaterial, doCantMove);
                StartCoroutine("IE_RespawnOnGround");
            }

            if (groundType == GroundType.MovingBridge)
            {
                onBridge = false;
                goingToBridge = true;
                bridge = obstacle.bridgeGO[0];
                PlaySoundJump();
                Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.JumpBarel);
            }
            else
            {
                if (onBridge)
                {
                    onBridge = false;
                    goingFromBridge = true;
                }
                PlaySoundJump();
            }

            tweenPos.from = transform.position;
            if (goingToBridge)
                tweenPos.to = new Vector3(bridge.transform.position.x, -0.1f, Mathf.Round(bridge.transform.position.z));
            else
                tweenPos.to = new Vector3(Mathf.Round(obstacle.transform.position.x + 0.5f) - 0.5f, 0, Mathf.Round(obstacle.transform.position.z)); ;

            if (groundType == GroundType.Default || groundType == GroundType.Bridge)
                lastGroundPosition = tweenPos.to;

            time = 0;
            isCollected = false;

            Singleton<QuestManager>.Instance.IncreaseValue(Quest.Type.Moves, 1);
            Singleton<QuestManager>.Instance.IncreaseValue(Quest.Type.MovesOneGame, 1);
        }
        else
        {
            if (doCantMove)
            {
                CantMove(Direction.RIGHT);
            }
        }

        if (tutorialManager.state == TutorialManager.State.SlideHorizontal) tutorialHorizontal++;
    }

    /// <summary>
    /// Bump feedback for a blocked move. Update calls the Move methods every frame while a
    /// direction is held at rest, so this returns early while animator layer 0 is in or heading
    /// into SmallJump, or in LeftLeg or RightLeg. That way the turn, jump and sound are not
    /// restarted each frame.
    /// </summary>
    void CantMove(Direction moveDirection)
    { 
        Animator animator = characterAnimation.pyrotechnist;
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("SmallJump") ||
           animator.GetNextAnimatorStateInfo(0).IsName("SmallJump") ||
           animator.GetCurrentAnimatorStateInfo(0).IsName("LeftLeg") ||
           animator.GetCurrentAnimatorStateInfo(0).IsName("RightLeg"))
        {
            return;
        }
        else
        {
            characterAnimation.Rotate(moveDirection);
            characterAnimation.SmallJump();
            PlaySoundJump();
        }
    }

    /// <summary>
    /// Off a bridge, once the animator is in or moving to CatchingHead, canMove is cleared; within
    /// this class, IE_RespawnOnGround and SetPlayerOnGround set it back.
    /// </summary>
    void CheckDisableNextMove()
    {
        Animator animator = characterAnimation.pyrotechnist;
        if (!onBridge && (animator.GetCurrentAnimatorStateInfo(0).IsName("CatchingHead") ||
           animator.GetNextAnimatorStateInfo(0).IsName("CatchingHead") ))
        {
            player.canMove = false;
        }
    }

    /// <summary>
    /// True while the player is more than 0.02 from the target. The Update gate uses 0.01, so
    /// between 0.01 and 0.02 the player is neither moving here nor ready for a new step.
    /// </summary>
    public bool isMoving
    {
        get
        {
            return Vector3.Distance(gameObject.transform.position, tweenPos.to) > 0.02f;
        }
    }

    /// <summary>
    /// After two seconds, and only if health is at least 1, puts the player back on
    /// lastGroundPosition. Movement is re-enabled, and a blinking immortal phase begins that the
    /// player's own coroutine ends.
    /// </summary>
    public IEnumerator IE_RespawnOnGround()
    {
        yield return new WaitForSeconds(2f);
        if (Singleton<GameMaster>.Instance.health >= 1)
        {
            Debug.Log("IE_RespawnOnGround");

            direction = Bounce.Direction.NONE;
            onBridge = false;
            player.canMove = true;

            player.immortal = true;
            player.blinkingMaterial.shader = player.blinkingShader;
            characterAnimation.Reset();
            StartCoroutine(player.IE_StopBlinking());

            // Setting the tween target too means Moving's Lerp, whose t is clamped to 1 and grows
            // by 4 per second, keeps the player at the respawn point.
            transform.position = lastGroundPosition;
            tweenPos.to = lastGroundPosition;
        }
    }

    /// <summary>
    /// Same reset as the respawn coroutine, but immediate and without the health check.
    /// </summary>
    public void SetPlayerOnGround()
    {
        onBridge = false;
        direction = Bounce.Direction.NONE;
        player.canMove = true;

        transform.position = lastGroundPosition;
        tweenPos.to = lastGroundPosition;

        player.immortal = true;
        player.blinkingMaterial.shader = player.blinkingShader;
        characterAnimation.Reset();
        StartCoroutine(player.IE_StopBlinking());
    }

    /// <summary>
    /// Rotates point about pivot by the given Euler angles. With (0, 0, -12), a screen offset turns
    /// 12 degrees clockwise, so (100, 0) becomes about (97.8, -20.8).
    /// </summary>
    public Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles)
    {
        Vector3 dir = point - pivot;
        dir = Quaternion.Euler(angles) * dir;
        point = dir + pivot;
        return point;
    }

    /// <summary>
    /// Per-frame movement: keeps bridge targets current, glues the player to a ridden bridge,
    /// resolves landings, detects falling off the sides, derives speed, then interpolates the step.
    /// </summary>
    public void Moving()
    {
        if (goingToBridge)
            tweenPos.to = new Vector3(bridge.transform.position.x, -0.1f, Mathf.Round(bridge.transform.position.z)); 

        // While riding, the position copies the bridge plus 0.1 in y, and the Lerp below is
        // skipped.
        if (onBridge)
        {
            transform.position = new Vector3(bridge.transform.position.x, bridge.transform.position.y + 0.1f, bridge.transform.position.z);
        }
        else if (Vector3.Distance(transform.position, tweenPos.to) <= 0.15f)
        {
            // Landing counts at 0.15, before the Lerp finishes, so riding starts slightly before
            // the player fully arrives on the bridge.
            if (goingToBridge)
            {
                onBridge = true;
                goingToBridge = false;
            }
            else if (goingFromBridge)
            {
                goingFromBridge = false;
            }
        }

        // Crossing x 7.8 in either direction while canMove is true counts as falling off.
        // FellIntoWater gets that side sensor's water material, or null when it has none, and a
        // respawn is scheduled.
        if (transform.position.x > 7.8f && player.canMove)
        {
            if(obstacleRight.lastTriggeredWaterCollider != null)
                player.FellIntoWater(obstacleRight.lastTriggeredWaterCollider.GetComponent<MeshRenderer>().sharedMaterial, false);
            else
                player.FellIntoWater(null, false);
            StartCoroutine("IE_RespawnOnGround");
        }

        if (transform.position.x < -7.8f  && player.canMove)
        {
            if (obstacleLeft.lastTriggeredWaterCollider != null)
                player.FellIntoWater(obstacleLeft.lastTriggeredWaterCollider.GetComponent<MeshRenderer>().sharedMaterial, false);
            else
                player.FellIntoWater(null, false);
            StartCoroutine("IE_RespawnOnGround");
        }

        // Moving 0.05 toward -x in a 0.02 s frame gives a speed of -2.5. A pure z step leaves x
        // unchanged and gives 0, which MoveUp and MoveDown treat as no drift.
        speed = ((transform.position - mLastPosition).magnitude) / Time.deltaTime;
        if (transform.position.x - mLastPosition.x < 0) speed *= -1;
        else if (transform.position.x - mLastPosition.x == 0f) speed = (0);

        float step = Time.deltaTime * 4;
        time += step;

        // Vector3.Lerp clamps t, so once time passes 1 the player rests exactly on tweenPos.to.
        if(!onBridge)
        {
            if (Input.touchCount > 0)
                transform.position = Vector3.Lerp(tweenPos.from, tweenPos.to, time);
            else
                transform.position = Vector3.Lerp(tweenPos.from, tweenPos.to, time);
        }


        // Stored after interpolation, so the next frame's speed is measured from this frame's
        // final position.
        mLastPosition = transform.position;
    }
}
