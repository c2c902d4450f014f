/*
 * Controls the runner. Start leaves it idle by setting IsDead, and Update moves it forward at
 * MoveSpeed only while IsDead and Ready are both false. Update tracks grounding with a downward
 * raycast and a short grace period before leaving the ground. A press while grounded sets the
 * upward velocity to Jump, plays a sound and counts the jump toward GameManager and achievements.
 * The public methods stage the intro, start, death and arm animations by tweening CameraObj and
 * Arms with LeanTween and setting Running and Crashed on the animator.
 */
using System;
using UnityEngine;
using MeldeRio;
using Random = UnityEngine.Random;

public class PlayerLooper : MonoBehaviour
{
    public float Jump = 6.0f;
    public Vector3 MoveSpeed = new Vector3(0, 0, 7.5f);

    /// <summary>
    /// HoldTime is how many seconds the raycast may miss before _grounded turns false. At 60 fps,
    /// 0.1 s is about six frames in which a jump still works after running off an edge.
    /// </summary>
    public float HoldTime = 0.1f;

    [SerializeField]
    private float _duration = 1.0f;

    private Rigidbody _rigidbody;

    [SerializeField]
    private bool _grounded;

    private int JumpState = 0;

    [SerializeField]
    private Vector3 _lastPosition;

    public ParticleSystem hitParticle;
    public Color hitPatCol;
    public GameObject hitPart;
    public bool IsDead;
    public bool Ready;
    public GameObject CameraObj;
    private bool _intro;
    private float _hold;

    private bool _startPos = false;
    private Animation _animation;

    public Animator animator;
    public GameObject Arms;

    // Use this for initialization
    void Start()
    {
        _rigidbody = GetComponent<Rigidbody>();
        _animation = GetComponent<Animation>();
        Ready = false;
        IsDead = true;
        // Players whose best is 50 loops or more get the gloves50 material on both arms.
        if (GameManager.Instance.bestLoops >= 50)
            Player50();
    }

    public void PlayerIntro()
    {
        _intro = true;
        hitPart.SetActive(false);
        GetComponent<Rigidbody>().isKinematic = true;
        CameraObj.transform.localPosition = new Vector3(0.21f, -0.55f, 40f);
        CameraObj.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        // The intro camera starts 40 units ahead and flies back over 3 s after a 3 s delay; on
        // completion PlayerInit runs with _intro still true, so the camera pose is left as tweened.
        LeanTween.moveLocal(CameraObj, new Vector3(0.21f, 0.12f, -0.335f), 3f).setEase(LeanTweenType.easeInOutQuad).setDelay(3f).setOnComplete(
                    () =>
                    {
                        PlayerInit();
                        _intro = false;
                    });
        LeanTween.rotateLocal(CameraObj, new Vector3(16.1f, 0, 0), 3f).setDelay(3f).setEase(LeanTweenType.easeInOutQuad);
        if (GameManager.Instance.ArmsOn)
        {
            Arms.transform.localPosition = new Vector3(0, -1, -1);
            // This tween is delayed 4.5 s and lasts 1.5 s, so it ends at 6 s, together with the
            // camera tween that runs from 3 s to 6 s.
            LeanTween.moveLocal(Arms, new Vector3(0, -.446f, 0.341f), 1.5f).setEase(LeanTweenType.easeInOutQuad).setDelay(4.5f);
        }
        else
        {
            Arms.SetActive(false);
            Arms.transform.localPosition = new Vector3(0, -.446f, 0.341f);
        }
    }

    public void PlayerInit()
    {
        hitPart.SetActive(false);
        _lastPosition = transform.position;
        GetComponent<Rigidbody>().isKinematic = false;
        if (!_intro)
        {
            CameraObj.transform.localPosition = new Vector3(0.21f, 0.12f, -0.335f);
            CameraObj.transform.localEulerAngles = new Vector3(16.1f, 0, 0);
        }
        if (GameManager.Instance.ArmsOn)
            PlayerArmsIdle(0.5f);
        animator.SetBool("Crashed", false);
        animator.SetBool("Running", false);

    }

    public void PlayerArmsIdle(float time = 1.5f)
    {
        // Cancelling first keeps any running tween on Arms, such as the off-screen move, from
        // fighting this one.
        LeanTween.cancel(Arms);
        LeanTween.moveLocal(Arms, new Vector3(0, -.446f, 0.341f), time).setEase(LeanTweenType.easeInOutQuad);
    }

    public void PlayerArmsOffScreen()
    {
        LeanTween.cancel(Arms);
        // The completion reads ArmsOn at that moment, so arms switched back on during the 2 s move
        // stay active.
        LeanTween.moveLocal(Arms, new Vector3(0, -0.8f, -0.2f), 2f).setOnComplete(() => { Arms.SetActive(GameManager.Instance.ArmsOn); });
    }

    public Renderer Arm1;
    public Renderer Arm2;

    public Material gloves50;

    public void Player50()
    {
        Arm1.material = gloves50;
        Arm2.material = gloves50;
    }
    public void PlayerGo()
    {
        hitPart.SetActive(false);
        _lastPosition = transform.position;
        if (GameManager.Instance.ArmsOn)
        {
            animator.SetBool("Crashed", false);
            animator.SetBool("Running", false);
            LeanTween.moveLocal(Arms, new Vector3(0, -0.57f, 0.15f), 2f).setEase(LeanTweenType.easeOutQuad);
        }
        if (_startPos) //If restarting game camera needs to flip back
        {
            LeanTween.moveLocal(CameraObj, new Vector3(0.21f, 0.12f, -0.335f), 1f).setEase(LeanTweenType.easeInOutQuad);
            LeanTween.rotateLocal(CameraObj, new Vector3(16.1f, -1, 0), 1f).setEase(LeanTweenType.easeInOutQuad);
            _startPos = false;
        }
        else
        {
            CameraObj.transform.localPosition = new Vector3(0.21f, 0.12f, -0.335f);
            CameraObj.transform.localEulerAngles = new Vector3(16.1f, 0, 0);
        }
    }

    public void Dead()
    { 
        if (GameManager.Instance.ArmsOn)
            _animation.Stop ("CameraRunLong");
        AudioController.Play("crash");
        AudioController.StopMusic();
        var main = hitParticle.main;
        main.startColor = hitPatCol;
        hitPart.SetActive(true);
        // The arms snap back to the idle pose before the 3 s fall to y -1.8, so the drop always
        // starts from the same place.
        Arms.transform.localPosition = new Vector3(0, -.446f, 0.341f);
        animator.SetBool("Crashed", true);
        animator.SetBool("Running", false);
        LeanTween.moveLocal(Arms, new Vector3(0, -1.8f, -0.2f), 3f);
        LeanTween.moveLocalZ(CameraObj, -5.43f, 0.5f).setEase(LeanTweenType.easeOutQuad);
        LeanTween.moveLocalY(CameraObj, 1.6f, 0.5f).setEase(LeanTweenType.easeOutQuad);
        // Reads the same Shake preference the options panel writes, with on as the default.
        if (PlayerPrefs.GetInt("Shake", 1) == 1)
            Thinksquirrel.Utilities.CameraShake.ShakeAll();
    }

    public void ArmsOff()
    {
        LeanTween.moveLocal(Arms, new Vector3(0, -0.8f, -0.2f), 2f).setDelay(2f);
        _animation.Play("CameraRun");
    }
    public void ArmsBack()
    {
        LeanTween.moveLocal(Arms, new Vector3(0, -0.57f, 0.15f), 2f).setDelay(2f);
        _animation.Play("CameraRun");
    }

    public void StopRunning()
    {
        animator.SetBool("Running", false);
        _animation.Stop("CameraRunLong");
    }

    public void FootFx()
    {
        if (JumpState == 0)
            AudioController.Play("foot");
    }

    protected void Update()
    {
        if (IsDead) return;
        if (Ready) return;

        _rigidbody.MovePosition(_rigidbody.position + MoveSpeed * Time.deltaTime);
        animator.SetBool("Running", true);

        RaycastHit hit;
        var ray = new Ray(transform.position, Vector3.down);
        Debug.DrawRay(ray.origin, ray.direction, Color.magenta, _duration);

        // Level or rising movement only advances _lastPosition, so the ground checks below run
        // only while y is below it, that is, while falling.
        if (transform.position.y >= _lastPosition.y)
        {
            _lastPosition = transform.position;
        }
        else if (Physics.Raycast(ray, out hit, _duration))
        {
            // Only ground tagged floor lands the runner, and only when _grounded is false, so the
            // land sound plays once per landing.
            if (hit.transform.CompareTag("floor") && _grounded == false)
            {
                _hold = 0;
                AudioController.Play("land", transform);
                _grounded = true;
                _lastPosition = transform.position;
            }
        }
        else
        {
            // With no ground within _duration while falling, _hold counts up and grounding ends
            // once it exceeds HoldTime. _hold resets only on landing.
            _hold += Time.deltaTime;
            if (_hold > HoldTime)
                _grounded = false;
        }

        if (_grounded)
        {
            if (GameManager.Instance.ArmsOn)
                _animation.Play("CameraRunLong");
            if (Input.GetKeyDown(KeyCode.Space) || Input.GetButtonDown("Fire1"))
            {
                if (GameManager.Instance.ArmsOn)
                    _animation.Stop("CameraRunLong");
                animator.SetTrigger("Jump");
                // Only the vertical velocity is replaced, so forward speed is kept. _grounded is
                // cleared at once, so a second press cannot jump again before landing.
                _rigidbody.velocity = new Vector3(_rigidbody.velocity.x, Jump, _rigidbody.velocity.z);
                _grounded = false;
                AudioController.Play("Jump", transform);
                GameManager.Instance.jumps++;
                ScoreManager.Instance.IncrementAchievement("firstjump");
                ScoreManager.Instance.IncrementAchievement("100jumps");
                ScoreManager.Instance.IncrementAchievement("1000jumps");
                ScoreManager.Instance.IncrementAchievement("10000jumps");
                _lastPosition = transform.position;
            }
        }
    }
}
