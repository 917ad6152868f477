namespace zalneRel.Biz
{
    public class zalneRelBase01 
    {
        /// <summary>
        /// Returns whatever number the data-layer zalneRel01 produces; no local validation.
        /// </summary>
        public int getSystemNo(int tmpDefault_Year, string tmpConnectionTxt)
        {
            // A new data-layer instance is created on every call.
            zalneRel.DAT.zalneRel01 zalneRel01 = new zalneRel.DAT.zalneRel01();
            return zalneRel01.getSystemNo(tmpDefault_Year, tmpConnectionTxt);
        }
    }
}
