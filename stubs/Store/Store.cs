/*
 * Stand-in of the platform store (the App Store / Google Play in-app billing that NativeExtention
 * asks to sell a product). It is not the real service: it charges nothing and sells nothing. It
 * answers unpaid to every request unless test code has set Paid to true; the game never sets it.
 * Each request is recorded in Requests.
 */
using System.Collections.Generic;

public static class Store
{
	// Whether the store answers paid. False by default; only test code sets it.
	public static bool Paid { get; set; }

	// The product of every request, in order.
	public static readonly List<string> Requests = new List<string>();

	// Asks the store to sell a product; true when it is paid.
	public static bool Buy(string product)
	{
		Requests.Add(product);
		return Paid;
	}

	// For test code: back to unpaid with no requests.
	public static void Reset()
	{
		Paid = false;
		Requests.Clear();
	}
}
