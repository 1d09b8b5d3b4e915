/*
 * Covers two library types from the game's assembly: a generic ArrayDictionary driven through
 * reflection, and a SpriteMesh whose sprite is written by field name.
 */
using System;
using UnityEngine;
using Xunit;

public class LibraryTests : EngineTest
{
    [Fact]
    public void ArrayDictionaryAddsRemovesAndLooksUpByIndex()
    {
        // The class is internal to the game's assembly: reached by name.
        Type type = typeof(AudioManager).Assembly.GetType("Exploder2D.Core.ArrayDictionary`1").MakeGenericType(typeof(string));
        object dictionary = Activator.CreateInstance(type, 4);
        // Each call looks a public method up by name on the closed generic type and invokes it on
        // the instance.
        Func<string, object[], object> call = (name, args) => type.GetMethod(name).Invoke(dictionary, args);
        call("Add", new object[] { 3, "c" });
        call("Add", new object[] { 1, "a" });
        // After adding 3 and 1, removing 3 and adding 2, keys 1 and 2 remain. Count is 2, ToArray
        // gives a then b, and the first value is a.
        call("Remove", new object[] { 3 });
        call("Add", new object[] { 2, "b" });

        Assert.True((bool)call("ContainsKey", new object[] { 1 }));
        Assert.False((bool)call("ContainsKey", new object[] { 3 }));
        Assert.False((bool)call("ContainsKey", new object[] { 4 }));
        // Reflection writes TryGetValue's out value back into slot 1 of this arguments array.
        object[] lookup = { 3, null };
        Assert.False((bool)call("TryGetValue", lookup));
        lookup[0] = 2;
        Assert.True((bool)call("TryGetValue", lookup));
        Assert.Equal("b", lookup[1]);
        Assert.Equal(2, type.GetField("Count").GetValue(dictionary));
        Assert.Equal(new[] { "a", "b" }, call("ToArray", null));
        Assert.Equal("a", call("GetFirstValue", null));
    }

    [Fact]
    public void SpriteMeshSavedUnderTheOldFieldNameKeepsItsSprite()
    {
        Anima2D.SpriteMesh mesh = new Anima2D.SpriteMesh();
        Sprite sprite = new Sprite();
        // The field is written under the name "sprite" and read back through the sprite member.
        Engine.SetField(mesh, "sprite", sprite);

        Assert.Same(sprite, mesh.sprite);
    }
}
