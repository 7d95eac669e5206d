/*
 * Plain data holder for one app entry; every string field starts empty.
 */
using UnityEngine;

public class AppDescriptor
{
	public string appname = string.Empty;
	public string descript = string.Empty;
	public string picture = string.Empty;
	public string link = string.Empty;
	public string android = string.Empty;

	public AppDescriptor ()
	{
	}
	
}
