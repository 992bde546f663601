using System;

public enum SerializationTypes
{
	UseAttribute,
}

/// <summary>
/// Marks how a CSV row class is read: UseAttribute means its properties' attributes decide.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class SerializationTypeAttribute : Attribute
{
	public SerializationTypes Type { get; private set; }

	public SerializationTypeAttribute(SerializationTypes type)
	{
		Type = type;
	}
}
