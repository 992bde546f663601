/*
 * Defines a message that carries an int and a float, and a listener that registers for it with
 * MessagingSystem on Start and detaches on destroy. The handler logs both values.
 */
using UnityEngine;

public class MyCustomMessage : BaseMessage
{
    public readonly int _intValue;
    public readonly float _floatValue;
    public MyCustomMessage( int intVal, float floatVal )
    {
        _intValue = intVal;
        _floatValue = floatVal;
    }
}

public class TestMessageListener : MonoBehaviour
{
    void Start()
    {
        // The handler is registered only under MyCustomMessage, so the cast below gets that type.
        MessagingSystem.Instance.AttachListener( typeof( MyCustomMessage ), HandleMyCustomMessage );
    }

    bool HandleMyCustomMessage( BaseMessage msg )
    {
        // The as cast yields null for any other BaseMessage subtype.
        MyCustomMessage customMsg = msg as MyCustomMessage;
        Debug.Log( string.Format( "Got the message! {0}, {1}", customMsg._intValue, customMsg._floatValue ) );
        return true;
    }

    void OnDestroy()
    {
        // Instance is only used while IsAlive reports that the messaging system still exists.
        if ( MessagingSystem.IsAlive )
            MessagingSystem.Instance.DetachListener( typeof( MyCustomMessage ), HandleMyCustomMessage );
    }
}
