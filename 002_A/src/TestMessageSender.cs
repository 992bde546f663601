/*
 * Each Space press queues a MyCustomMessage built from the two inspector values, which
 * TestMessageListener then logs.
 */
using UnityEngine;

public class TestMessageSender : MonoBehaviour
{
    /// <summary>
    /// The inspector shows these fields as sliders limited to 0 through 100.
    /// </summary>
    [SerializeField]
    [Range( 0, 100 )]
    int _intVal;
    [SerializeField]
    [Range( 0, 100 )]
    float _floatVal;

    public void Update()
    {
        if ( Input.GetKeyDown( KeyCode.Space ) )
        {
            MessagingSystem.Instance.QueueMessage( new MyCustomMessage( _intVal, _floatVal ) );
        }
    }
}
