/*
 * Drops blocks onto the track as the player finishes loops. InitiateBlocks picks one of two block
 * layouts at random and lifts the previous layout's blocks back to their recorded heights. It then
 * records the starting height of each block in the new layout. Drop, called from GameManager with
 * the loop count, drops the block at that index. Ordinary blocks tween down 11 units with a blur
 * attached and shake the camera when they land. Blocks tagged kill jump down at once and play a
 * lightning sequence. debugNoDrop turns off dropping and the position bookkeeping.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Thinksquirrel.Utilities;

public class Dropper : MonoBehaviour
{

    /// <summary>
    /// Blocks and Blocks1 are the layouts InitiateBlocks chooses between, and element i is dropped
    /// on loop i. Their order must match BlocksObjs, because one random index selects from both.
    /// </summary>
    public GameObject[]     Blocks;
    public GameObject[]     Blocks1;
    public GameObject[]     Blocks2;

    public GameObject[]     BlocksObjs;

    public int		dropFreq = 1;

    /// <summary>
    /// Starting Y of each block in the current layout, indexed like _curBlock. The next
    /// InitiateBlocks uses it to put those blocks back.
    /// </summary>
    private float[]         positions;


    public bool             debugNoDrop;
    private GameObject[]    _curBlock;

    public GameObject       blockBlur;

    public GameObject       tutorial;

    public void InitiateBlocks()
    {
        List<GameObject[]> _tempList = new List<GameObject[]>();

        //randomize block object
        if (!debugNoDrop)
        {
            // Every container is hidden and moved to the same fixed position before one is chosen
            // and shown.
            for(int i = 0; i < BlocksObjs.Length; i ++)
            {
                BlocksObjs[i].transform.position = new Vector3(1.3f, 9, 8.5f);
                BlocksObjs[i].SetActive(false);
            }
        }

        _tempList.Add(Blocks);
        _tempList.Add(Blocks1);

        //if previous blocks, reset position
        if(_curBlock != null && _curBlock.Length > 0 && debugNoDrop == false)
        {
            // Restores the previous layout's blocks to the heights recorded by the last call. On
            // the first call _curBlock is null, so this step is skipped.
            for(int i = 0; i < _curBlock.Length; i ++)
            {
                _curBlock[i].transform.position = new Vector3(_curBlock[i].transform.position.x, positions[i], _curBlock[i].transform.position.z);             
            }
        }


        //randomly choose a block array
        int _rando = Random.Range(0, _tempList.Count);
        // Only two arrays are added, so _rando is 0 or 1, and BlocksObjs needs at least two
        // entries.
        BlocksObjs[_rando].SetActive(true);
        _curBlock = _tempList[_rando];

        if (!debugNoDrop)
        {
            positions = new float[_curBlock.Length];
            for (int i = 0; i < _curBlock.Length; i++)
            {
                // Only blocks after index 3 are hidden here; blocks 0 to 3 keep their current
                // active state.
                if (i > 3)
                {
                    _curBlock[i].SetActive(false);
                }

                positions[i] = _curBlock[i].transform.position.y;
            }
        }
    }

    public void Drop(int loopNum)
    {
        dropBlock(loopNum);
    }

    private void dropBlock(int block)
    {
        // Once the loop count reaches the layout length, nothing more drops. For example, with 10
        // blocks, loops 10 and up return here.
        if(_curBlock.Length <= block || debugNoDrop)
        {
            return;
        }

        tutorial.SetActive (false);
        
        _curBlock[block].SetActive(true);

        //check if single blocks have special effects
        if (_curBlock[block].tag == "kill")
        {
            //Method One, Lightening
            _curBlock[block].transform.GetChild(1).gameObject.SetActive(true); //2
            _curBlock[block].transform.GetChild(3).gameObject.SetActive(true); //4

            // A kill block moves down 11 units instantly, the same distance an ordinary block
            // tweens over 0.2 seconds.
            _curBlock[block].transform.position = new Vector3(
                    _curBlock[block].transform.position.x,
                    _curBlock[block].transform.position.y - 11,
                    _curBlock[block].transform.position.z);

            //flash black
            StartCoroutine(lightningStrike(block));
        }
        else
        {
            // The one shared blur object is parented to the falling block so it follows the drop,
            // and resetBlur detaches it afterwards.
            blockBlur.transform.SetParent(_curBlock[block].transform);
            blockBlur.transform.localPosition = new Vector3(0, 0, 0);

            blockBlur.SetActive(true);

            //Method One, basic pog bounce, drop
            LeanTween.moveY(
                _curBlock[block],
                _curBlock[block].transform.position.y - 11,
                0.2f
                ).setOnComplete(() =>
                {
                    //do a shake
                    shake();

                    LeanTween.cancel(_curBlock[block]);
                });

            //play impact sound at drop location
            AudioController.Play("impact", _curBlock[block].transform);
        }


        // The tutorial marker follows each dropped block while tutorialInt is 4 or less. Each drop
        // increments it, so starting from 0 the first five drops show the marker.
        if (GameManager.Instance.tutorialInt <= 4)
        {
            tutorial.SetActive(true);
            GameManager.Instance.tutorialInt++;

            tutorial.transform.SetParent(_curBlock[block].transform);
            tutorial.transform.localPosition = new Vector3(0, 0, 0);
        }
        else
        {
            tutorial.SetActive(false);
        }
    }

    /// <summary>
    /// Depends on the kill block's child order. Child 4 is shown first, and child 3 is hidden after
    /// 0.3 seconds. Child 1 then fades to transparent over two seconds, after which children 1 and
    /// 4 are hidden.
    /// </summary>
    IEnumerator lightningStrike(int _block)
    {
        //play audio
        AudioController.Play("lightning", _curBlock[_block].transform);


        _curBlock[_block].transform.GetChild(4).gameObject.SetActive(true);//white bolt

        yield return new WaitForSeconds(0.3f);

        _curBlock[_block].transform.GetChild(3).gameObject.SetActive(false);//sprayer


        LeanTween.color(_curBlock[_block].transform.GetChild(1).gameObject,new Color(1,1,1,0),2)
            .setEase(LeanTweenType.easeOutCubic)
            .setOnComplete(()=>
            {
                _curBlock[_block].transform.GetChild(1).gameObject.SetActive(false);//mat
                LeanTween.cancel(_curBlock[_block].transform.GetChild(1).gameObject);
                _curBlock[_block].transform.GetChild(4).gameObject.SetActive(false);//bolt
            });
    }
    void shake()
    {
        // Camera shake runs unless the Shake preference holds a value other than 1. The blur
        // collapse runs either way.
        if (PlayerPrefs.GetInt("Shake", 1) == 1)
        {
            CameraShake.ShakeAll();
        }

        LeanTween.scaleY(blockBlur, 0, 0.2f)
            .setEase(LeanTweenType.easeInCubic)
            .setOnComplete(resetBlur);
    }

    void resetBlur()
    {
        blockBlur.SetActive(false);
        blockBlur.transform.SetParent(null);

        // Restores the scale that shake's tween reduced to 0, so the blur is full size for the
        // next drop.
        blockBlur.transform.localScale = new Vector3(0.629534f, 0.629534f, 0.629534f);
    }
}
