/*
 * Messages carrying an effect actor or entry for EffectComponent's listeners to remove from its
 * lists.
 */
using UnityEngine;

internal class EffectActorRemoveMessage : BaseMessage
{
    public EffectActorRemoveMessage(TransformEffectActor actor)
    {
        EffectActor = actor;
    }

    public TransformEffectActor EffectActor { get; private set; }
}

internal class EffectEntryRemoveMessage : BaseMessage
{
    public EffectEntryRemoveMessage(EffectEntry actor)
    {
        Entry = actor;
    }

    public EffectEntry Entry { get; private set; }
}
