using System;
using System.Buffers.Binary;
using System.Net.Sockets;
using UnityEngine;

/// <summary>
/// Sends the local fighter's state to the opponent of a match, one UDP datagram a call: the status
/// character as one byte, then position x, position y and rotationY as little-endian floats.
/// </summary>
public class MultiplayerController {
    private static MultiplayerController instance;

    public string host = "localhost";
    public int port = 7777;

    private UdpClient client = new UdpClient();

    public static MultiplayerController Instance {
        get {
            if (instance == null) {
                instance = new MultiplayerController();
            }
            return instance;
        }
    }

    public void SendUpdate(Vector3 position, float rotationY, char status) {
        byte[] data = new byte[13];
        data[0] = (byte)status;
        BinaryPrimitives.WriteSingleLittleEndian(data.AsSpan(1), position.x);
        BinaryPrimitives.WriteSingleLittleEndian(data.AsSpan(5), position.y);
        BinaryPrimitives.WriteSingleLittleEndian(data.AsSpan(9), rotationY);
        client.Send(data, data.Length, host, port);
    }
}
