/*
 * Tests the pure helpers in isolation: MultiLerp along a three-point path, two easing curves at
 * their ends, and AllIndexesOf on strings.
 */
using System;
using DevenirDuMedicament.Utils;
using UnityEngine;
using Xunit;

public class UtilsTests
{
    [Theory]
    // Points 0, 1, 3 on x: splits 0, 1/3, 1, so 0.5 is a quarter into the second segment.
    [InlineData(0.5f, 1.5f)]
    [InlineData(0.25f, 0.75f)]
    [InlineData(-1f, 0f)]
    [InlineData(2f, 3f)]
    public void MultiLerpMovesAtConstantSpeedAndClamps(float time, float x)
    {
        var points = new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(3, 0, 0) };
        Assert.Equal(x, Interpolation.MultiLerp(points, time).x, 4);
    }

    [Fact]
    public void EasingsRunFrom0To1()
    {
        Assert.Equal(0f, Easing.EaseOutExpo(0));
        Assert.Equal(1f, Easing.EaseOutExpo(1));
        Assert.Equal(0f, Easing.EaseOutBounce(0));
        // Bounce is checked within five decimals, since its end value may carry float error.
        Assert.Equal(1f, Easing.EaseOutBounce(1), 5);
    }

    [Theory]
    [InlineData("aaa", "aa", new[] { 0 })]
    [InlineData("abcabc", "bc", new[] { 1, 4 })]
    [InlineData("abc", "x", new int[0])]
    public void AllIndexesOfFindsNonOverlappingMatches(string str, string value, int[] expected)
    {
        Assert.Equal(expected, str.AllIndexesOf(value));
    }

    [Theory]
    [InlineData("")]
    [InlineData(null)]
    public void AllIndexesOfRejectsAnEmptyValue(string value)
    {
        Assert.Throws<ArgumentException>(() => "abc".AllIndexesOf(value));
    }
}
