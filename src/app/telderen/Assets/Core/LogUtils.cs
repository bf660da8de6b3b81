/*
 * Sends exception details or error text to Unity's console.
 */
using UnityEngine;
using System;
public class LogUtils{
	public static void w(Exception e){
		Debug.Log(e.Message + "\n" + e.StackTrace);
	}
	public static void error(String s){
		Debug.LogError(s);
	}
}
