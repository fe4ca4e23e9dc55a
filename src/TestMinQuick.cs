using UnityEngine;


/// <summary>
/// 测试快速入门
/// </summary>
public class TestMinQuick : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
     
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void A1()
    {
        Debug.Log("A1");
    }

    /// <summary>
    /// The three Quick overloads differ only in parameter types; each logs its own signature.
    /// </summary>
    public void Quick(string str,int a)
    {
        Debug.Log("string str,int a");
    }

    public void Quick(int a ,int b )
    {
        Debug.Log("int a,int b");
    }

    public void Quick(int a)
    {
        Debug.Log("int a");
    }

    // 过短消息方法的调用, 直接传递数据方式的通知
    public void DDDD(string a )
    {
        Debug.Log("DDDD " + a);
    }
}
