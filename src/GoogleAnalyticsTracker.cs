/*
 * An empty MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;

namespace TelvaBex
{
	public class GoogleAnalyticsTracker : MonoBehaviour
	{
	}
}
