/*
 * Builds an endless track of randomly sized segments ahead of the player along +z. Start lays a
 * start piece, fills a queue with NumberOfObjects placeholders, then calls Recycle that many times
 * so each placeholder is swapped for a random segment. Update compares the front of the queue with
 * Player.distanceTravelled, the static z that Player.Update writes, and recycles at most one
 * segment per frame. _nextPosition carries where the next segment begins from one Recycle call to
 * the next.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlatformManager : MonoBehaviour
{
    public GameObject StartPiecePrefab;
    public GameObject[] Segments;
    public int NumberOfObjects;
    public float RecycleOffset;
    public Vector3 StartPosition;
    public Vector3 MinGap;
    public Vector3 MaxGap;

    private Vector3 _nextPosition;
    private Queue<Transform> _objectQueue;
    private GameObject _startPiece;

    // Use this for initialization
    void Start()
    {
        _nextPosition = StartPosition;
        _objectQueue = new Queue<Transform>(NumberOfObjects);

        Vector3 pos = _nextPosition;
        pos.z += StartPiecePrefab.transform.localScale.z * 0.5f;

        _nextPosition += new Vector3(Random.Range(MinGap.x, MaxGap.x), Random.Range(MinGap.y, MaxGap.y),
            Random.Range(MinGap.z, MaxGap.z) + StartPiecePrefab.transform.localScale.z);


        _startPiece = Instantiate(StartPiecePrefab, pos, Quaternion.identity);

        for (int i = 0; i < NumberOfObjects; i++)
        {
            // Placeholders sit at z -100, behind everything, and exist only to be dequeued and
            // destroyed by the Recycle loop below.
            _objectQueue.Enqueue(Instantiate(StartPiecePrefab, new Vector3(0, 0, -100), Quaternion.identity).transform);
        }

        for (int i = 0; i < NumberOfObjects; i++)
        {
            Recycle();
        }
    }

    void Update()
    {
        if (_startPiece)
        {
            if (_startPiece.transform.localPosition.z + RecycleOffset < Player.distanceTravelled)
            {
                Destroy(_startPiece);
                _startPiece = null;
            }
        }
        // Peek needs a non-empty queue, so NumberOfObjects must be at least 1. Example: with
        // RecycleOffset 10, a segment at z 40 is replaced once distanceTravelled passes 50.
        if (_objectQueue.Peek().localPosition.z + RecycleOffset < Player.distanceTravelled)
        {
            Recycle();
        }
    }

    void Recycle()
    {
        GameObject go = Segments[Random.Range(0, Segments.Length)];

        var o = _objectQueue.Dequeue();
        // The dequeued object is destroyed and a new prefab instance takes its place, so no object
        // is reused.
        Destroy(o.gameObject);
        o = Instantiate(go, Vector3.zero, Quaternion.identity).transform;

        Segment segment = o.GetComponent<Segment>();

        Vector3 scale = new Vector3(Random.Range(segment.MinSize.x, segment.MaxSize.x),
                                    Random.Range(segment.MinSize.y, segment.MaxSize.y),
                                    Random.Range(segment.MinSize.z, segment.MaxSize.z));

        Vector3 pos = _nextPosition;

        pos.y += scale.y * 0.5f;
        pos.z += scale.z * 0.5f;

        o.localScale = scale;
        o.localPosition = pos;

        _objectQueue.Enqueue(o);

        _nextPosition += new Vector3(Random.Range(MinGap.x, MaxGap.x), Random.Range(MinGap.y, MaxGap.y),
            Random.Range(MinGap.z, MaxGap.z) + scale.z);

        // The clamp uses the height bounds of the segment just placed. Example: MinY -2, MaxGap.y
        // 1 and a next y of -3 give -1.
        if (_nextPosition.y < segment.MinY)
        {
            _nextPosition.y = segment.MinY + MaxGap.y;
        }
        else if (_nextPosition.y > segment.MaxY)
        {
            _nextPosition.y = segment.MaxY - MaxGap.y;
        }
    }
}
