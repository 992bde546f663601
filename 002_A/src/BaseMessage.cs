using UnityEngine;

public class BaseMessage
{
    public string name;

    /// <summary>
    /// GetType returns the most derived class, so a MyCustomMessage gets the name
    /// "MyCustomMessage".
    /// </summary>
    public BaseMessage()
    {
        //use the class name as the name, for simplicity.
        name = GetType().Name;
    }
}
