<script type="text/javascript">
// Shows the values encrypted with the export password (data-encrypted: base-64 of version byte,
// 16-byte salt, 4-byte little-endian PBKDF2-SHA256 iteration count, 12-byte nonce, 16-byte tag,
// AES-256-GCM ciphertext) once the reader gives that password.
(function () {
    function bytes(base64) {
        var text = atob(base64), result = new Uint8Array(text.length);
        for (var i = 0; i < text.length; i++) { result[i] = text.charCodeAt(i); }
        return result;
    }

    async function decrypt(base64, password) {
        var data = bytes(base64);
        var iterations = new DataView(data.buffer).getInt32(17, true);
        var material = await crypto.subtle.importKey("raw", new TextEncoder().encode(password), "PBKDF2", false, ["deriveKey"]);
        var key = await crypto.subtle.deriveKey({ name: "PBKDF2", salt: data.slice(1, 17), iterations: iterations, hash: "SHA-256" },
            material, { name: "AES-GCM", length: 256 }, false, ["decrypt"]);
        var sealed = new Uint8Array(data.length - 33);
        sealed.set(data.slice(49), 0);
        sealed.set(data.slice(33, 49), data.length - 49);
        var plain = await crypto.subtle.decrypt({ name: "AES-GCM", iv: data.slice(21, 33) }, key, sealed);
        return new TextDecoder().decode(plain);
    }

    async function reveal() {
        var items = document.querySelectorAll("[data-encrypted]");
        if (items.length === 0) { return; }
        var password = window.prompt("%PleaseEnterThePassword%", "");
        if (password === null) { return; }
        try {
            for (var i = 0; i < items.length; i++) {
                items[i].textContent = await decrypt(items[i].getAttribute("data-encrypted"), password);
            }
        } catch (e) {
            window.alert("%InvalidDecryptionKey%");
        }
    }

    window.addEventListener("load", reveal);
})();
</script>
