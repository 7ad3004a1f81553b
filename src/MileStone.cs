/*
 * Keeps a distance marker ahead of the player. Every two seconds it checks whether the marker is
 * more than 100 units behind the player; if so it moves the marker to x = root, labels it root +
 * "m", and advances root by 1111. Root advances twice when the new spot is within 30 units of top.
 * When root reaches 3333 it asks CrowdController to activate.
 */
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MileStone : MonoBehaviour
{
    public Transform player;
    public Transform top;
    private TextMeshPro text;
    public PlayerController pc;

    private Transform _transform;
    private float deltaTime;
    private int root = 1111;
    private StringBuilder sb = new StringBuilder();

    private float time = 2f;

    // Use this for initialization
    void Start()
    {
        text = GetComponentInChildren<TextMeshPro>();
        _transform = transform;
        text.text = "1111m";
        _transform.position = new Vector3(root, 10.46f, 0);
    }

    // Update is called once per frame
    void Update()
    {
        deltaTime = Time.deltaTime;
        // Throttles the checks below to one every two seconds. The countdown restarts only after a
        // check runs.
        if (time > 0)
        {
            time -= deltaTime;
            return;
        }
        time = 2f;
        // The mode 2 text colour is applied here on a timer tick, not in Start.
        if (text.color == Color.black && PlayerPrefs.GetInt("Mode", 0) == 2)
        {
            text.color = Color.white;
        }
        if (_transform.localPosition.x < player.localPosition.x - 100)
        {
            _transform.localPosition = new Vector3(root, 10.46f, 0);
            // The label uses root before it is increased. First trace: the marker goes to x 1111
            // with "1111m", and root becomes 2222, or 3333 if the spot is near top.
            sb.Remove(0, sb.Length);
            sb.Append(root + "m");
            text.text = sb.ToString();
            root += 1111;
            if (Mathf.Abs(_transform.localPosition.x - top.position.x) < 30f)
            {
                root += 1111;
            }
            // Reached after one step beside top, or after two normal steps. The crowd is activated
            // at 3321.
            if (root == 3333)
            {
                CrowdController.Instance.Active(root - 12);
            }
        }
    }
}
