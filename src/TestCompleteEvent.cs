/*
 * Base for test screens, holding their test type and the callback they raise on completion.
 */
using UnityEngine;

public class TestCompleteEvent : MonoBehaviour {

    public TestType testType;

    public delegate void TestCompleteDel(TestType type);

    public TestCompleteDel onTestComplete;
}
