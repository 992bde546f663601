using System;

/// <summary>
/// Marks a computed property of a CSV row: when its value is made and what it may reach.
/// </summary>
public static class CreateOnLoad
{
	public enum Lifecycle
	{
		RUNTIME_STATIC,
	}

	public enum Hierarchy
	{
		PARENT_SECOND_ONLY,
	}
}

[AttributeUsage(AttributeTargets.Property)]
public class CreateOnLoadAttribute : Attribute
{
	public CreateOnLoad.Lifecycle Lifecycle { get; private set; }

	public CreateOnLoad.Hierarchy Hierarchy { get; private set; }

	public CreateOnLoadAttribute(CreateOnLoad.Lifecycle lifecycle, CreateOnLoad.Hierarchy hierarchy)
	{
		Lifecycle = lifecycle;
		Hierarchy = hierarchy;
	}
}
