/*
 * Moves a rigidbody forward at moveSpeed, tilts it toward the ground normal and runs a
 * jump-and-boost state machine in JumpState, driven by Space or Fire1. A first press jumps (0 to
 * 1), and releasing arms the boost (1 to 2). A second press and hold fires a forward impulse (2 to
 * 3) until boostTime runs out, and release or landing ends it. While boosting, FixedUpdate skips
 * the custom gravity and the camera widens its view, and a boost ends with a brief drag of 50 to
 * brake. Landing resets JumpState to 0.
 */
using UnityEngine;
using System.Collections;

public class Player : MonoBehaviour
{

    /// <summary>
    /// It is static so other code can read it without a reference, and PlatformManager.Update
    /// compares segment positions against it.
    /// </summary>
    public static float distanceTravelled = 0;

    public float jump = 5.0f;
    public float boost = 5.0f;
    public float boostTime = 1.0f;
    public float gravity = 7f;
    public Vector3 moveSpeed = new Vector3(00, 0, 0);

    private int JumpState = 0;
    private float timeLeft = 0;
    private bool shake;

    public GameObject boostOn;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        distanceTravelled = transform.localPosition.z;

        GetComponent<Rigidbody>().MovePosition(GetComponent<Rigidbody>().position + moveSpeed * Time.deltaTime);

        //adjusting to the terrain
        RaycastHit hit;
        Ray ray = new Ray(transform.position, -transform.up);
        // Within 0.8 units, the up vector moves 5% of the way toward the surface normal each
        // frame, which smooths slope changes.
        if (Physics.Raycast(ray, out hit, 0.8f))
        {
            transform.up = Vector3.Lerp(transform.up, hit.normal, 0.05f);
        }
        else if (Physics.Raycast(ray, out hit, 10))
        {
            // Ground more than 2.4 but within 10 units below flags a shake for the next landing.
            // For example, 3 units above sets it, while 1.5 units sets nothing.
            if (hit.distance > 2.4f)
                shake = true;
        }

        if (Input.GetKeyDown(KeyCode.Space) || Input.GetButtonDown("Fire1"))
        {
            switch (JumpState)
            {
                case 0:
                    JumpState = 1;
                    GetComponent<Rigidbody>().AddForce(0, jump, 0, ForceMode.Impulse);
                    timeLeft = boostTime;
                    break;
                case 2:
                    // The extra deltaTime cancels the decrement in the held-button block later
                    // this same frame, so the boost window is exactly boostTime.
                    timeLeft = Time.deltaTime + boostTime;
                    break;
                default:
                    break;
            }
        }

        if (Input.GetKeyUp(KeyCode.Space) || Input.GetButtonUp("Fire1"))
        {

            print(JumpState);

            switch (JumpState)
            {
                case 1:
                    JumpState = 2;
                    break;
                case 3:
                    boostOn.SetActive(false);
                    JumpState = 6;
                    // Drag of 50 nearly stops the body when a boost ends; WaitAndResetDrag puts it
                    // back to 0 after 0.05 s.
                    GetComponent<Rigidbody>().drag = 50;
                    camBoost(false);
                    break;
                case 4:
                    boostOn.SetActive(false);
                    JumpState = 6;
                    GetComponent<Rigidbody>().drag = 50;
                    camBoost(false);
                    break;
                default:
                    boostOn.SetActive(false);
                    GetComponent<Rigidbody>().drag = 0;
                    break;
            }
            StartCoroutine(WaitAndResetDrag(0.05f));
        }
        if (Input.GetKey(KeyCode.Space) || Input.GetButton("Fire1"))
        {
            timeLeft -= Time.deltaTime;
            // On the press frame in state 2, timeLeft equals boostTime here, so the boost fires at
            // once. The player then stays in state 3 until timeLeft reaches 0.
            if (timeLeft > 0)
            {
                switch (JumpState)
                {
                    case 2:
                        camBoost(true);
                        boostOn.SetActive(true);
                        GetComponent<Rigidbody>().AddForce(0, 0, boost, ForceMode.Impulse);
                        JumpState = 3;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (JumpState)
                {
                    case 3:
                        boostOn.SetActive(false);
                        GetComponent<Rigidbody>().drag = 50;
                        // In state 4, the default branch below sets drag back to 0 on the next
                        // frame the button is still held, so this brake lasts only that long while
                        // held.
                        JumpState = 4;
                        camBoost(false);
                        break;
                    default:
                        GetComponent<Rigidbody>().drag = 0;
                        break;
                }
            }
        }
    }

    void updateFieldOfView(float val)
    {
        Camera.main.fieldOfView = val;
    }

    IEnumerator WaitAndResetDrag(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        GetComponent<Rigidbody>().drag = 0;
    }

    void camBoost(bool forward)
    {
        if (forward)
        {
            // The forward case widens the field of view from 60 to 90 and moves the camera to
            // local z -0.7 over 0.3 s. The reverse case returns to 60 and -0.93.
            LeanTween.value(this.gameObject, updateFieldOfView, 60, 90, 0.3f).setEase(LeanTweenType.easeOutQuad);
            LeanTween.moveLocalZ(Camera.main.transform.gameObject, -0.7f, 0.3f).setEase(LeanTweenType.easeOutQuad);
        }
        else
        {
            LeanTween.value(this.gameObject, updateFieldOfView, 90, 60, 0.3f).setEase(LeanTweenType.easeOutQuad);
            LeanTween.moveLocalZ(Camera.main.transform.gameObject, -0.93f, 0.3f).setEase(LeanTweenType.easeOutQuad);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        switch (JumpState)
        {
            case 3:
                GetComponent<Rigidbody>().drag = 50;
                // Landing mid-boost ends the boost, but skips the shake step of the default case.
                JumpState = 0;
                boostOn.SetActive(false);
                camBoost(false);
                break;
            default:
                JumpState = 0;
                boostOn.SetActive(false);
                // The long-drop raycast in Update sets shake, so only landings after being more
                // than 2.4 units up shake, and each one shakes once.
                if (shake)
                {
                    Thinksquirrel.Utilities.CameraShake.ShakeAll();
                    shake = false;
                }
                break;
        }
    }


    void OnCollisionExit(Collision collision)
    {
        switch (JumpState)
        {
            case 0:
                break;
            default:
                break;
        }

    }
    void FixedUpdate()
    {
        switch (JumpState)
        {
            case 3:
                break;
            default:
                // The custom gravity is off only while JumpState is 3, so nothing pulls the boost
                // impulse down during it.
                GetComponent<Rigidbody>().AddRelativeForce(-transform.up * gravity);
                break;
        }
    }
}
