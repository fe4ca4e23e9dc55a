/*
 * Pairs one comment's data with its estimated extra row height perH.
 */
using UnityEngine;


public class ScrollCommentData {
    public float perH;
    public Data.CommentJson data = new Data.CommentJson();


}
