// Stand-in for UnityEngine's script attributes: inspector hints (no effect headless) and RequireComponent (read by AddComponent).
using System;

namespace UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public sealed class HideInInspector : Attribute { }

[AttributeUsage(AttributeTargets.Field)]
public sealed class SerializeField : Attribute { }

[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
public class SpaceAttribute : Attribute
{
	public readonly float height;
	public SpaceAttribute() { height = 8f; }
	public SpaceAttribute(float height) { this.height = height; }
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class RequireComponent : Attribute
{
	/// <summary>
	/// Unity also has a three-type constructor and an m_Type2 field; this stub takes at most two
	/// types.
	/// </summary>
	public Type m_Type0, m_Type1;
	public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
}
