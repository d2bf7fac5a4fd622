// Stand-in for StrangeIoC's injection attributes, in the global namespace so every file compiles with or without its injector using.
using System;

/// <summary>Marks a property to be set by the injection binder: by its type, or by type and name.</summary>
[AttributeUsage(AttributeTargets.Property)]
public class Inject : Attribute
{
    public Inject() { }

    public Inject(object name) { this.name = name; }

    public object name { get; }
}

/// <summary>Marks a method called once all properties of the new instance are injected.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class PostConstruct : Attribute
{
}
